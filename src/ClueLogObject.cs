using UnityEngine;

//this is the essetian assest that is included in the ClueLogBook
[CreateAssetMenu(menuName = "ClueLogSystem/ClueLogObject")]
[System.Serializable]
public class ClueLogObject : ScriptableObject //based on ScriptableObject so its serializable
{
    [SerializeField] public Sprite displayPicture;
    [SerializeField] public string displayName;
    [SerializeField] public string keyName; //key is for system refernce. They are NOT for display.
    [TextArea(3, 5), SerializeField] public string displayDescShort;
    [TextArea(5, 10), SerializeField] public string displayDescLong;
}
