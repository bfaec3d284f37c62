/*
 * While a player controls this terminal, each A press plays a repair clip and adds one repair
 * increment to the WallUpgrade on curTrainUpgradeObj.
 */
using UnityEngine;

public class RepairTerminal : TerminalData
{

    public bool _REPAIR_TERMINAL_;

    protected override void DoControl()
    {
        if (currentPlayer != null)
        {
            // REPAIRING ON EACH TAP
            if (currentPlayer.GetButtonDown("A"))
            {
                PlayRandomRepairClip();
                // curTrainUpgradeObj must be set and must carry a WallUpgrade.
                WallUpgrade wu = curTrainUpgradeObj.GetComponent<WallUpgrade>();
                wu.RepairIncrement();
            }
        }
    }

    public override void access()
    {
        terminalCanvas.ResetTips();
        terminalCanvas.SetTip(0, "Tap!", terminalCanvas.aButtSprite);
        terminalCanvas.SetTip(1, "Exit", terminalCanvas.bButtSprite);
        state = State.CONTROL;
    }

    /// <summary>
    /// Clears the controlling player and the tips, then reopens the terminal for anyone.
    /// </summary>
    public override void leave()
    {
        currentPlayer = null;
        terminalCanvas.ResetTips();
        state = State.OPEN;
    }

    protected override void DoOpen()
    {
    }

    protected override void DoRemove()
    {
    }
}
