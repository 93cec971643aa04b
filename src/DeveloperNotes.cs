/*
 * Inspector-only holder for free-text notes; the class never reads them.
 */
using UnityEngine;

public class DeveloperNotes : MonoBehaviour
{
    [Header("*CAUTION* Dev ONLY"), TextArea(3, 20), SerializeField] private string[] developerNotes;

}
