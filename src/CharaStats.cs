/*
 * Keeps the character's HP within 0..maxHP and pushes the filled fraction to the field HP bar when
 * one exists.
 */
using UnityEngine;

public class CharaStats : MonoBehaviour
{
    [SerializeField] private float maxHP;
    private float currHP;

    private void Start()
    {
        // currHP starts at the float default of 0, so adding maxHP fills it.
        UpdateHP(maxHP);
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void UpdateHP(float hpChange)
    {
        // Clamped: with maxHP 100 and 95 current, +10 gives 100; with 5 current, -10 gives 0.
        currHP = Mathf.Clamp(currHP + hpChange, 0, maxHP);

        if (UI_FieldStats.singleton != null) // Update the UI if there is one
        {
            UI_FieldStats.singleton.UpdateHPBar(currHP / maxHP);
        }

    }

    [ContextMenu ("Change HP Up")]
    public void DebugHPPlus()
    {
        UpdateHP(10f);
    }

    [ContextMenu("Change HP Down")]
    public void DebugHPMinus()
    {
        UpdateHP(-10f);
    }
}
