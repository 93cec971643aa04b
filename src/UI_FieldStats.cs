/*
 * Singleton holding the HP bar image. UpdateHPBar writes the 0..1 fraction from CharaStats
 * straight to the image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FieldStats : MonoBehaviour
{
    public static UI_FieldStats singleton;
    [SerializeField] private Image hpBar;

    private void Awake()
    {
        singleton = this;
    }

    public void UpdateHPBar(float newValue)
    {
        hpBar.fillAmount = newValue;
    }

}
