/*
 * Clue log display that shows the selected clue's long description after the base detail update.
 */
using UnityEngine;
using TMPro;
public class CLO_Display_Long : CLO_Display
{
    public override void DisplayDetail(ClueLogObject targetCLO)
    {
        base.DisplayDetail(targetCLO);
        tx_detailDescription.text = targetCLO.displayDescLong;
    }
}
