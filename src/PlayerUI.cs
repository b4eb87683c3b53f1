/*
 * Each frame sets the stamina bar's fill to ControllerInput's currentStamina divided by
 * maxStamina, and hides the bar while stamina is full. Both serialized references must be assigned
 * before Update runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerUI : MonoBehaviour
{
    [SerializeField] Image StaminaBar;
    [SerializeField] ControllerInput controllerInput_SC;

    private void Update()
    {
        UpdateStaminaBar();
    }

    private void UpdateStaminaBar()
    {
        var Bar = StaminaBar.gameObject;

        // Example: 30 stamina out of 100 gives a fill of 0.3. The fill is updated even while the
        // bar is hidden, so it shows the right amount when it reappears.
        StaminaBar.fillAmount = controllerInput_SC.currentStamina / controllerInput_SC.maxStamina;

        // The bar shows only while stamina is below its maximum.
        if (controllerInput_SC.currentStamina >= controllerInput_SC.maxStamina)
        {
            Bar.SetActive(false);
        }
        else
        {
            Bar.SetActive(true);
        }
    }
}
