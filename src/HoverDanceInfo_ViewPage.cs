/*
 * Shows the hover panel while the pointer is over this object and hides it on exit, but keeps it
 * hidden whenever the dance-info panel is open, checking both on entry and every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
* Manages opening of Panel Dance Info and Panel Hover
*/
public class HoverDanceInfo_ViewPage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject panelHover;
    public GameObject panelDanceInfo;
    Button button;

    void Start()
    {
        panelHover.SetActive(false);
    }

    private void Update()
    {
        // This per-frame check hides the hover panel if the info panel opens while the pointer is
        // still inside.
        if (panelDanceInfo.activeSelf)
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
        if (!panelDanceInfo.activeSelf) {
            panelHover.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        panelHover.SetActive(false);
    }
}
