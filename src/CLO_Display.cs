/*
 * Lists the owned clues as spawned item prefabs under a content parent, shows the picked clue's
 * picture and name in a detail panel, and shows or hides the log through the animator bool
 * "isShow". Each show or hide first rebuilds the list: it destroys every spawned item and spawns
 * one per clue from ClueLogSystem.singleton.GetAllCLO(), giving each item this display so a click
 * calls DisplayDetail. DisplayDetail stores the selection and lights only the matching item's
 * selector. PresentObject and CancelMenu close the log and hand control back to DialogueManager,
 * and PresentObject acts only when a clue is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//handles the Display of ClueLogObject
//resposible for instantiating ClueLogObject Prefab and their assosicatiion
public class CLO_Display : MonoBehaviour
{
    [Header("Top Detail")]
    [SerializeField] private Image img_detailPicture;
    [SerializeField] protected TextMeshProUGUI tx_detailName;
    [SerializeField] protected TextMeshProUGUI tx_detailDescription;

    [Header("Log All Clues")]
    [SerializeField] private GameObject p_CLO_Item;
    [SerializeField] private Transform go_ContentParent;

    /// <summary>
    /// Created in Start, so ResetLog and DisplayDetail need Start to have run first.
    /// </summary>
    private List<GameObject> allSpawnedCLOItem;

    [SerializeField] private Animator animator;
    private ClueLogObject selectedCLO;

    void Start()
    {
        selectedCLO = null;
        allSpawnedCLOItem = new List<GameObject>();
        ClearDisplay();
    }

    public void SetClueLogVisible(bool showStatus)
    {
        // The rebuild also clears the detail panel and the selection, so a reopened log always
        // starts with nothing selected.
        ResetLog();
        animator.SetBool("isShow", showStatus);
    }

    public bool GetCLVisibleStatus => animator.GetBool("isShow");


    //called on UI button
    public void PresentObject()
    {
        // Unity's object test is false for both null and destroyed objects, so the button does
        // nothing until a clue has been clicked.
        if(selectedCLO)
        {
            // The log is closed before the dialogue advances.
            SetClueLogVisible(false);

            DialogueManager.Instance.AdvanceDialogue(true);
        }
    }

    public void CancelMenu()
    {
        SetClueLogVisible(false);
        DialogueManager.Instance.CallFinishDialogue();
    }

    //returns the UI back to their default state
    private void ClearDisplay()
    {
        img_detailPicture.sprite = null;
        tx_detailName.text = "---";
        // The base DisplayDetail never writes this text, so it stays "Not Available" unless a
        // subclass fills it.
        tx_detailDescription.text = "Not Available";
        selectedCLO = null;
    }

    //clears the Log from all of its instanciated ClueLogObject
    //and clears the display UI
    private void ClearLog()
    {

        // Entries leave the list at once even though Destroy only takes effect at the end of the
        // frame, so the list is empty when repopulating starts.
        while (allSpawnedCLOItem.Count > 0)
        {
            GameObject target = allSpawnedCLOItem[0];
            allSpawnedCLOItem.RemoveAt(0);
            Destroy(target);
        }
        ClearDisplay();
    }

    //resets the log
    //clear then repopulate the Log
    public void ResetLog()
    {
        ClearLog();
        foreach (ClueLogObject clue in ClueLogSystem.singleton.GetAllCLO())
        {
            GameObject newCLOItem = Instantiate(p_CLO_Item, go_ContentParent);
            // The item keeps this instance, so its click reaches the overridden DisplayDetail of a
            // Long or Short subclass.
            newCLOItem.GetComponent<ClueLogItem>().AssignCLO(clue, this);
            allSpawnedCLOItem.Add(newCLOItem);
        }
    }

    //the display UI is pulled from their respecting
    //ClueLogObject
    public virtual void DisplayDetail(ClueLogObject targetCLO)
    {
        // Sets only the picture, the name and the selection; CLO_Display_Long and
        // CLO_Display_Short fill the description after calling this.
        selectedCLO = targetCLO;
        img_detailPicture.sprite = targetCLO.displayPicture;
        tx_detailName.text = targetCLO.displayName;
        // Matches by reference. With three items where the second holds targetCLO, only the second
        // selector turns on and the other two turn off.
        for (int i = 0; i < allSpawnedCLOItem.Count; i++)
        {
            ClueLogItem currCLO = allSpawnedCLOItem[i].GetComponent<ClueLogItem>();
            if (currCLO.GetCLO() == targetCLO)
                currCLO.SetSelector(true);
            else
                currCLO.SetSelector(false);
        }
    }
    public ClueLogObject GetSelectedCLO()
    {
        return selectedCLO;
    }

    [ContextMenu("Debug Reset Log")]
    public void DebugResetLog()
    {
        ResetLog();
    }

    [ContextMenu("Debug Test Show")]
    public void DebugShowLog()
    {
        SetClueLogVisible(true);
    }
    [ContextMenu("Debug Test Hide")]
    public void DebugHideLog()
    {
        SetClueLogVisible(false);
    }

}
