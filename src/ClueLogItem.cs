using UnityEngine;
using UnityEngine.UI;
using TMPro;

//this contains a reference to each of its ClueLogObject
//and is reponsible for display it in the game UI
public class ClueLogItem : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image displayPicture;
    [SerializeField] private GameObject selectorObject;
    [SerializeField] private Button targetButton;

    private CLO_Display targetCLODisplay;
    private ClueLogObject assignedCLO;

    //Assigned clueLogObject and triggers display of its detail when clicked
    public void AssignCLO(ClueLogObject newCLO, CLO_Display newCLODisplay)
    {
        assignedCLO = newCLO;
        targetCLODisplay = newCLODisplay;
        displayPicture.sprite = assignedCLO.displayPicture;
        targetButton.onClick.AddListener(() => targetCLODisplay.DisplayDetail(assignedCLO));
    }

    public ClueLogObject GetCLO()
    {
        return assignedCLO;
    }

    public void SetSelector(bool newValue)
    {
        selectorObject.SetActive(newValue);
    }
}
