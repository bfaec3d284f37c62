// The host's part: scene "Main" as Unity's scene file would hold it, built in code on each load.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game.Start registers Build for "Main", and every load of that scene runs it. These objects are
/// therefore made anew each time and belong to the scene, unlike the assets.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        // The Loader finds the two manager prefabs because GameAssets registered them as
        // "Prefabs/GameManager" and "Prefabs/SoundManager".
        Loader loader = new GameObject("Loader").AddComponent<Loader>();
        loader.gameManager = Resources.Load<GameObject>("Prefabs/GameManager");
        loader.soundManager = Resources.Load<GameObject>("Prefabs/SoundManager");

        // The tag makes this camera Camera.main. At z -10 with orthographic size 5, it sees 10
        // units high, from y -5 to 5.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>().orthographicSize = 5f;
        CameraLogic logic = cam.AddComponent<CameraLogic>();
        // The trains sit at y 3.5 and -3.5; only the bottom train is handed to CameraLogic.
        Train("Train_top", 3.5f, true);
        logic.trainBottom = Train("Train_bottom", -3.5f, false);

        // Two backgrounds 20 wide at x 0 and 20, edge to edge, each linked to the other.
        LoopedMove first = Background("Background1", 0f), second = Background("Background2", 20f);
        first.other = second.gameObject;
        second.other = first.gameObject;
    }

    static GameObject Train(string name, float y, bool top)
    {
        GameObject train = new GameObject(name);
        train.transform.position = new Vector3(0f, y, 0f);
        TrainData data = train.AddComponent<TrainData>();
        // Each train starts with 3 cars and 2 players, and its prefabs come from the paths that
        // GameAssets registered.
        data.trainCarNumStart = 3;
        data.playersNum = 2;
        data.isTopCar = top;
        data.trainCarPrefab = Resources.Load<GameObject>("Prefabs/Train/TrainCar");
        data.playerPrefab = Resources.Load<GameObject>("Prefabs/Players/Person");
        data.conductorPrefab = Resources.Load<GameObject>("Prefabs/Terminals/ConductorTerminal");
        data.shieldPrefab = Resources.Load<GameObject>("Prefabs/Terminals/ShieldTerminal");
        // The health bar sits at x -7, level with its train, and its Fill child is what TrainData
        // gets.
        GameObject bar = new GameObject(name + "_health");
        bar.transform.position = new Vector3(-7f, y, 0f);
        bar.AddComponent<Image>();
        GameObject fill = GameAssets.Make("Fill", bar);
        fill.AddComponent<Image>();
        data.trainHealthBar = fill;
        return train;
    }

    static LoopedMove Background(string name, float x)
    {
        GameObject piece = GameAssets.Make(name, null, x, 0f);
        GameAssets.Draw(piece, "background", 20f, 12f);
        return piece.AddComponent<LoopedMove>();
    }
}
