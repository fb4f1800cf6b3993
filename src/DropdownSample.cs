/*
 * When the button handler runs, shows both dropdowns' selected indices in the label, or an error
 * if the placeholder dropdown's value is below zero.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;
    
    public void OnButtonClick() {
        text.text = (dropdownWithPlaceholder.value > -1) ? "Selected values:\n" + dropdownWithoutPlaceholder.value.ToString() + " - " + dropdownWithPlaceholder.value.ToString() : "Error: Please make a selection";
    }
}
