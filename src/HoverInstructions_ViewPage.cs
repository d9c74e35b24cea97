/*
 * Shows the hover panel while the pointer is over this object and hides it on exit, but keeps it
 * hidden whenever the instructions panel is open, checking both on entry and every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
* Manages opening of Panel Instructions and Panel Hover
*/
public class HoverInstructions_ViewPage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject panelHover;
    public GameObject panelInstructions;
    Button button;

    void Start()
    {
        panelHover.SetActive(false);
    }

    private void Update()
    {
        // This per-frame check hides the hover panel if the instructions panel opens while the
        // pointer is still inside.
        if (panelInstructions.activeSelf)
        {
            panelHover.SetActive(false);
        }
    }

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!panelInstructions.activeSelf) {
            panelHover.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        panelHover.SetActive(false);
    }
}
