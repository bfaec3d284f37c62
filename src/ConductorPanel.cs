/*
 * Turns the player's horizontal stick into train movement. While the upgrade is in use, each DoUse
 * call with the stick beyond ±0.5 shifts the whole train by one Constants.trainConductorSpeed
 * step, and stops it 3.5 units to either side of the main camera's x.
 */
using UnityEngine;
using Rewired;

public class ConductorPanel : TrainUpgrade {

    GameObject train;

    public override void Start() {
        base.Start();
        // The train is the great-grandparent in the hierarchy, so each move carries everything
        // under it.
        train = transform.parent.parent.parent.gameObject;
        active = false;
        state = State.READY;
    }

    public override void Update() {
        base.Update();
    }

    public override void FixedUpdate() {
        base.FixedUpdate();
    }

    public override void DoReady() {
    }

    public override void DoUse() {
        if (currentPlayer != null) {
            if (currentPlayer.GetAxis("Horizontal") == 0f) {
                return;
            }
            if (currentPlayer.GetAxis("Horizontal") > .5f) {
                if (train.transform.position.x < Camera.main.transform.position.x + 3.5f) {
                    train.transform.position += Vector3.right * Constants.trainConductorSpeed;
                }
            }
            if(currentPlayer.GetAxis("Horizontal") < -.5f) {
                if (train.transform.position.x > Camera.main.transform.position.x - 3.5f) {
                    train.transform.position += Vector3.left * Constants.trainConductorSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Left empty, so hits routed here change nothing.
    /// </summary>
    public override void TakeDamage(float damage)
    {
    }
}
