/*
 * Keeps up to 20 orbital panels in a scrolling list, stacking each new panel 100 units below the
 * last and growing the content height to match. It also joins each panel's term into one
 * hybridized-orbital formula. Panels are added and removed only at the end, so while changes go
 * through addOrbital and removeOrbital, slots 0 to totalOrbitals - 1 hold panels and later slots
 * are null. Start fills slot 0, and removal never empties it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrbitalManager : MonoBehaviour
{
    public GameObject content, hybridizedPrefab, addRemovePanel;
    public int totalOrbitals;
    public GameObject[] hybridizedPanelArray;
    public Button removeButton;
    public Text hybridizedOrbitalText;
    public GameObject content2;

    // Start is called before the first frame update
    void Start()
    {
        // Fixed capacity: addOrbital adds no panel once all 20 slots are filled.
        hybridizedPanelArray = new GameObject[20];//As the max number of orbitals, we assume 20
        addOrbital();
    }

    public void addOrbital()
    {
        if(totalOrbitals == hybridizedPanelArray.Length)//If every slot is filled, then dont do anything
        {
            return;
        }
        totalOrbitals++;
        // Height is 30 plus 100 per panel, so three panels need 330.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, 30 + 100 * totalOrbitals);
        GameObject tempPrefab = Instantiate(hybridizedPrefab, content.transform);
        // The third panel is moved down 200, below the two before it.
        tempPrefab.transform.Translate(0, -100 * (totalOrbitals - 1), 0);
        tempPrefab.name = "HybridizedPrefab" + totalOrbitals;
        hybridizedPanelArray[totalOrbitals - 1] = tempPrefab;
        tempPrefab.GetComponent<Orbital>().headerText.text = "Orbital " + totalOrbitals;
        tempPrefab.GetComponent<Orbital>().orbitalNum = totalOrbitals;
        // The add/remove controls move down with each new panel so they stay under the last one.
        addRemovePanel.transform.Translate(0, -100, 0);
        // Removal becomes possible only once there are two or more panels.
        if(totalOrbitals == 2)
        {
            removeButton.interactable = true;
        }
    }

    public void removeOrbital()
    {
        // At least one panel stays, which calculateHybridizedOrbitalText relies on when it reads
        // slot 0 without a check.
        if(totalOrbitals == 1)//If only one orbital, then dont do anything
        {
            return;
        }
        Destroy(hybridizedPanelArray[totalOrbitals - 1]);
        hybridizedPanelArray[totalOrbitals - 1] = null;
        totalOrbitals--;
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, 30 + 100 * totalOrbitals);
        // The content moves up 100 and the add/remove controls move back up under the new last
        // panel.
        content.transform.Translate(0, +100, 0);
        addRemovePanel.transform.Translate(0, +100, 0);
        if (totalOrbitals == 1)
        {
            removeButton.interactable = false;
        }
        // The removed panel's term leaves the combined formula.
        calculateHybridizedOrbitalText();
    }

    public void calculateHybridizedOrbitalText()
    {
        // Terms are joined in slot order with " + ", for example "(1) * 2S + (1) * 2Py".
        string hybridizedOrbital = hybridizedPanelArray[0].GetComponent<Orbital>().orbitalInfo;
        for(int i = 1; i < totalOrbitals; i++)
        {
            hybridizedOrbital += " + " + hybridizedPanelArray[i].GetComponent<Orbital>().orbitalInfo;
        }
        hybridizedOrbitalText.text = hybridizedOrbital;
        // The text box is sized to its preferred width plus 30, its x is set to half that width
        // plus 15, and content2 gets the same width.
        hybridizedOrbitalText.GetComponent<RectTransform>().sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(hybridizedOrbitalText.rectTransform) + 30, 0);
        hybridizedOrbitalText.transform.localPosition = new Vector3(hybridizedOrbitalText.GetComponent<RectTransform>().sizeDelta.x / 2 + 15, hybridizedOrbitalText.transform.localPosition.y, hybridizedOrbitalText.transform.localPosition.z);
        content2.GetComponent<RectTransform>().sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(hybridizedOrbitalText.rectTransform) + 30, 0);
    }
}
