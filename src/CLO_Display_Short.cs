/*
 * Clue log display that shows the selected clue's short description after the base detail update.
 */
using UnityEngine;
using TMPro;
public class CLO_Display_Short : CLO_Display
{
    public override void DisplayDetail(ClueLogObject targetCLO)
    {
        base.DisplayDetail(targetCLO);
        tx_detailDescription.text = targetCLO.displayDescShort;
    }
}
