/*
 * Shows the hover panel while the pointer is over this object and hides it on exit, but keeps it
 * hidden whenever the segment-view panel is open. When the selected dance has no figures, the
 * hover text is replaced first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
* Manages opening of Panel Segment View and Panel Hover
*/
public class HoverSegmentView_ViewPage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject panelHover;
    public GameObject panelSegmentView;
    public TextMeshProUGUI txtHover;
    Button button;

    void Start()
    {
        panelHover.SetActive(false);
    }

    private void Update()
    {
        // This per-frame check hides the hover panel if the segment-view panel opens while the
        // pointer is still inside.
        if (panelSegmentView.activeSelf)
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
        if (!panelSegmentView.activeSelf) {
            // With zero timestamps the text becomes a notice. Otherwise txtHover keeps its current
            // text, and this class never sets it back.
            if (SelectDance.cntTimestamps == 0) {
                txtHover.text = ("No Figures");
            }       
            panelHover.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        panelHover.SetActive(false);
    }
}
