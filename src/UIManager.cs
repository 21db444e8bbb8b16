/*
 * Connects the options panels' sliders and buttons to PointCloudManager. Each change method pushes
 * one slider value into a setter and writes the matching label, and resetVariables restores the
 * defaults that PointCloudManager starts with. The topology and mode buttons bold the chosen label
 * and set the matching setting. The panel toggles never leave the options and advanced panels
 * showing together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public PointCloudManager pointCloudManager;
    public GameObject optionsPanel, advancedPanel;
    public Slider orbitalScaleSlider, colorScaleSlider, maxRadiusSlider, stepSizeSlider, lineLengthSlider,
        rPosSlider, gPosSlider, bPosSlider, rNegSlider, gNegSlider, bNegSlider;
    public Text unhybridizedText, hybridizedText, pointTopologyText, lineTopologyText;
    public Text[] textArr;


    // Start is called before the first frame update
    void Start()
    {
        // Start replaces any inspector value with the PointCloudManager on this same GameObject.
        pointCloudManager = GetComponent<PointCloudManager>();
    }

    public void resetVariables()
    {
        // textArr must hold labels at indices 0 to 7, in the order used below.
        orbitalScaleSlider.value = 100f;
        changeOrbitalScale(textArr[0]);
        colorScaleSlider.value = 7f;
        changeColorScale(textArr[1]);
        maxRadiusSlider.value = 30f;
        changeMaxRadius(textArr[2]);
        stepSizeSlider.value = 10f;
        changeStepSize(textArr[3]);
        // Runs after both maxRadius and stepSize are reset, so the shown count, 30 × 10 = 300,
        // reflects both.
        changeIterations(textArr[4]);
        selectLineTopology();
        // setLineLength turns 10 into a line length of 0.1.
        lineLengthSlider.value = 10;
        changeLineLength(textArr[5]);
        rPosSlider.value = 0f;
        // Green for positive and red for negative values, matching what PointCloudManager sets in
        // Start.
        gPosSlider.value = 1f;
        bPosSlider.value = 0f;
        changePositiveOrbitalColor(textArr[6]);
        rNegSlider.value = 1f;
        gNegSlider.value = 0f;
        bNegSlider.value = 0f;
        changeNegativeOrbitalColor(textArr[7]);
    }

    public void changeOrbitalScale(Text text)
    {
        pointCloudManager.setOrbitalScale(orbitalScaleSlider.value);
        text.text = "Orbital Scale : " + orbitalScaleSlider.value;
    }

    public void changeColorScale(Text text)
    {
        pointCloudManager.setColorScale(colorScaleSlider.value);
        text.text = "Color Intensity : " + colorScaleSlider.value;
    }

    public void changeMaxRadius(Text text)
    {
        pointCloudManager.setMaxRadius(maxRadiusSlider.value);
        text.text = "Maximum Radius : " + maxRadiusSlider.value;
    }

    public void changeStepSize(Text text)
    {
        // The slider value is truncated for the setter, so 10.7 sends 10, while the label shows
        // the untruncated value.
        pointCloudManager.setStepSize((int)stepSizeSlider.value);
        text.text = "Step Size : " + stepSizeSlider.value;
    }

    public void changeIterations(Text text)
    {
        // setIterations both recalculates and returns the count shown here, so iterations change
        // only when this runs.
        text.text = "Iterations to perform : " + pointCloudManager.setIterations();
    }

    public void selectPointTopology()
    {
        pointTopologyText.fontStyle = FontStyle.Bold;
        lineTopologyText.fontStyle = FontStyle.Normal;
        // Topology is used at sampling and mesh building, so it affects the next calculation only.
        pointCloudManager.setMeshTopology(MeshTopology.Points);
    }

    public void selectLineTopology()
    {
        pointTopologyText.fontStyle = FontStyle.Normal;
        lineTopologyText.fontStyle = FontStyle.Bold;
        pointCloudManager.setMeshTopology(MeshTopology.Lines);
    }

    public void changeLineLength(Text text)
    {
        pointCloudManager.setLineLength(lineLengthSlider.value);
        text.text = "Line Length : " + lineLengthSlider.value;
    }

    public void changePositiveOrbitalColor(Text text)
    {
        Color c = new Color(rPosSlider.value, gPosSlider.value, bPosSlider.value);
        pointCloudManager.setPositiveOrbitalColor(c);
        // The label takes the chosen color.
        text.color = c;
    }

    public void changeNegativeOrbitalColor(Text text)
    {
        Color c = new Color(rNegSlider.value, gNegSlider.value, bNegSlider.value);
        pointCloudManager.setNegativeOrbitalColor(c);
        text.color = c;
    }

    public void optionsPaneltoggle()
    {
        // Opening either panel closes the other, and closing one closes both.
        if(optionsPanel.activeSelf)
        {
            optionsPanel.SetActive(false);
            advancedPanel.SetActive(false);
        }
        else
        {
            optionsPanel.SetActive(true);
            advancedPanel.SetActive(false);
        }
    }

    public void advancedPaneltoggle()
    {
        if (advancedPanel.activeSelf)
        {
            advancedPanel.SetActive(false);
            optionsPanel.SetActive(false);
        }
        else
        {
            advancedPanel.SetActive(true);
            optionsPanel.SetActive(false);
        }
    }

    public void selectUnhybridized()
    {
        unhybridizedText.fontStyle = FontStyle.Bold;
        hybridizedText.fontStyle = FontStyle.Normal;
        // The flag is read by Orbital.updateOrbitalInfo and by the next calculateOrbital; the
        // current cloud is not redrawn.
        pointCloudManager.hybridization = false;
    }

    public void selectHybridized()
    {
        unhybridizedText.fontStyle = FontStyle.Normal;
        hybridizedText.fontStyle = FontStyle.Bold;
        pointCloudManager.hybridization = true;
    }
}
