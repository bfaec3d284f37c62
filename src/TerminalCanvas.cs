/*
 * Drives a terminal's on-screen UI: button tips in fixed slots, a radial progress fill with a
 * countdown in whole seconds, and an upgrade health bar that can be faded out. Tips and the
 * progress fill are forced upright in Start, and tips are cleared whenever the canvas is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TerminalCanvas : MonoBehaviour
{
    public GameObject[] tips = null;
    public GameObject progressFill;

    public Sprite aButtSprite;
    public Sprite bButtSprite;
    public Sprite xButtSprite, yButtSprite;
    public Sprite lStickSprite;
    public Sprite RStickSprite;

    GameObject counterObj;
    Text counterText;

    public GameObject upgradeFill;

    private void OnDisable()
    {
        ResetTips();
    }

    private void Awake()
    {
        // The countdown text is the first child of progressFill.
        counterObj = progressFill.transform.GetChild(0).gameObject;
        counterText = counterObj.GetComponent<Text>();
    }

    public void SetTip(int slot, string tip, Sprite buttonSprite)
    {
        // Slots past the end of tips are ignored.
        if (slot >= tips.Length)
        {
            return;
        }
        GameObject tipObj = tips[slot];
        tipObj.SetActive(true);
        // Each tip object needs children named ButtonImage and ButtonText.
        tipObj.transform.FindChild("ButtonImage").GetComponent<Image>().sprite = buttonSprite;
        tipObj.transform.FindChild("ButtonText").GetComponent<Text>().text = tip;
    }

    public void ResetTip(int slot)
    {
        tips[slot].SetActive(false);
    }

    public void ResetTips()
    {
        foreach (GameObject tip in tips)
        {
            tip.SetActive(false);
        }
    }

    public void HideProgress()
    {
        // Hiding empties both the fill and its parent's background image and hides the counter.
        progressFill.GetComponent<Image>().fillAmount = 0.0f;
        progressFill.transform.parent.GetComponent<Image>().fillAmount = 0.0f;
        counterObj.SetActive(false);
    }

    public void MinusUpgradeHealthBar(float health, float totalHealth)
    {
        Utilities.set_object_alpha(upgradeFill.transform.parent.gameObject, 1.0f);
        float healthRatio = (health / totalHealth);
        upgradeFill.GetComponent<Image>().fillAmount = healthRatio;
    }

    public void HideUpgradeHealth(float alpha)
    {
        if (upgradeFill.transform.parent != null)
        {
            if (alpha >= 0)
            {
                // Alpha is clamped to the range 0 to 1 before being applied.
                float alphaMin = Mathf.Min(1f, alpha);
                Utilities.set_image_alpha(upgradeFill.transform.parent.gameObject, alphaMin);
            }
            else
            {
                Utilities.set_image_alpha(upgradeFill.transform.parent.gameObject, 0f);
            }
        }
    }

    public void SetProgressFill(float curTime, float totalTime)
    {
        float prog = (curTime / totalTime);
        if (progressFill)
        {
            counterObj.SetActive(true);
            // Shows the remaining whole seconds rounded up: with totalTime 5 and curTime 1.2, the
            // counter reads 4.
            counterText.text = (Mathf.Ceil(totalTime - curTime)).ToString();

            progressFill.transform.parent.GetComponent<Image>().fillAmount = 1.0f;
            progressFill.GetComponent<Image>().fillAmount = prog;
            // At 97% the fill hides itself, so with totalTime 5 it disappears once curTime reaches
            // 4.85.
            if (prog >= 0.97)
            {
                HideProgress();
            }
        }
    }

    void Start()
    {
        foreach (GameObject tip in tips)
        {
            // Resets world rotation so tips stay upright whatever the terminal's rotation.
            tip.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        }
        counterObj.SetActive(false);

        //Flips health bar so it reduces in proper direction
        if (!transform.root.GetComponent<TrainData>().isTopCar && upgradeFill != null && upgradeFill.transform.parent != null)
        {
            Vector3 newScale = upgradeFill.transform.parent.localScale;
            newScale.x *= -1;
            upgradeFill.transform.parent.localScale = newScale;
        }

        if (progressFill)
        {
            progressFill.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            // Progress starts empty until SetProgressFill is first called.
            progressFill.GetComponent<Image>().fillAmount = 0.0f;
            progressFill.transform.parent.GetComponent<Image>().fillAmount = 0.0f;
        }

    }
}
