/*
 * Builds a UI scene in code and drives it from typed commands. The constructor clears the engine's
 * static state, creates the canvas, panels, sliders and labels, and hands them to OrbitalManager,
 * PointCloudManager and UIManager through their public fields. Only then does it run the first
 * frame, so every Start the engine calls finds those fields set. run sets a control's value, calls
 * the method that control is wired to, and then runs one more frame; show and unknown commands
 * return without a frame. All of this shares the static Engine scene and Input, so one host at a
 * time owns them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that the Unity scene and engine would: builds the scene in code, wires the
/// scripts' fields, and turns each typed command into the call that a player's click, key or drag
/// would make, followed by the frames that it takes.
/// </summary>
public class SceneHost
{
    /// <summary>
    /// The scripts and scene objects that commands reach; each is set in the constructor before the
    /// first frame runs.
    /// </summary>
    public OrbitalManager orbitalManager;
    public PointCloudManager pointCloudManager;
    public UIManager uiManager;
    public Orbital singleOrbital;
    public CanvasEvent canvasEvent;
    public CameraMovement cameraMovement;
    public EventSystem eventSystem;

    public SceneHost()
    {
        // Clears the roots, coroutines and input of any earlier host. GameObject's constructor
        // adds every new object to Engine.roots, so without this an old scene would still get
        // frames and be printed by show.
        Engine.reset();
        // The three managers sit on one object, and the engine calls their Start and Update in the
        // order they are added here.
        GameObject scriptsManager = new GameObject("ScriptsManager");
        orbitalManager = scriptsManager.AddComponent<OrbitalManager>();
        pointCloudManager = scriptsManager.AddComponent<PointCloudManager>();
        uiManager = scriptsManager.AddComponent<UIManager>();

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvasEvent = canvas.AddComponent<CanvasEvent>();
        singleOrbital = orbitalPanel("UnhybridizedOrbital", canvas.transform);
        // The single panel's header label is the same Text object the point cloud manager gets, so
        // a change by either script is seen by both.
        pointCloudManager.unhybridizedOrbital = singleOrbital.headerText;

        orbitalManager.content = uiObject("Content", canvas.transform);
        orbitalManager.addRemovePanel = uiObject("AddRemovePanel", orbitalManager.content.transform);
        add<Button>("Add", orbitalManager.addRemovePanel.transform);
        orbitalManager.removeButton = add<Button>("Remove", orbitalManager.addRemovePanel.transform);
        // The remove button starts disabled, and the remove command in run checks this flag before
        // calling removeOrbital.
        orbitalManager.removeButton.interactable = false;
        orbitalManager.content2 = uiObject("Content2", canvas.transform);
        orbitalManager.hybridizedOrbitalText = label("HybridizedOrbitalText", orbitalManager.content2.transform, "");

        uiManager.unhybridizedText = label("Unhybridized", canvas.transform, "Unhybridized");
        uiManager.unhybridizedText.fontStyle = FontStyle.Bold;
        uiManager.hybridizedText = label("Hybridized", canvas.transform, "Hybridized");

        uiManager.optionsPanel = uiObject("OptionsPanel", canvas.transform);
        pointCloudManager.optionsPanel = uiManager.optionsPanel;
        Transform options = uiManager.optionsPanel.transform;
        // The colour sliders start at positive (0, 1, 0) and negative (1, 0, 0), which are the
        // green and red given to the two colour labels below.
        uiManager.orbitalScaleSlider = slider("OrbitalScale", options, 100);
        uiManager.colorScaleSlider = slider("ColorScale", options, 7);
        uiManager.rPosSlider = slider("RPositive", options, 0);
        uiManager.gPosSlider = slider("GPositive", options, 1);
        uiManager.bPosSlider = slider("BPositive", options, 0);
        uiManager.rNegSlider = slider("RNegative", options, 1);
        uiManager.gNegSlider = slider("GNegative", options, 0);
        uiManager.bNegSlider = slider("BNegative", options, 0);
        uiManager.advancedPanel = uiObject("AdvancedPanel", canvas.transform);
        Transform advanced = uiManager.advancedPanel.transform;
        uiManager.maxRadiusSlider = slider("MaxRadius", advanced, 30);
        uiManager.stepSizeSlider = slider("StepSize", advanced, 10);
        uiManager.lineLengthSlider = slider("LineLength", advanced, 10);
        uiManager.pointTopologyText = label("Points", advanced, "Points");
        uiManager.lineTopologyText = label("Lines", advanced, "Lines");
        uiManager.lineTopologyText.fontStyle = FontStyle.Bold;
        // The order of this array is fixed: run passes labels[0] to changeOrbitalScale, [1] to
        // changeColorScale, [2] to changeMaxRadius, [3] to changeStepSize, [4] to
        // changeIterations, [5] to changeLineLength, and [6] and [7] to the positive and negative
        // colour methods. The first six texts start with the same numbers as the sliders above.
        uiManager.textArr = new Text[]
        {
            label("OrbitalScaleText", options, "Orbital Scale : 100"),
            label("ColorScaleText", options, "Color Intensity : 7"),
            label("MaxRadiusText", advanced, "Maximum Radius : 30"),
            label("StepSizeText", advanced, "Step Size : 10"),
            label("IterationsText", advanced, "Iterations to perform : 300"),
            label("LineLengthText", advanced, "Line Length : 10"),
            label("PositiveColorText", options, "Positive Color"),
            label("NegativeColorText", options, "Negative Color")
        };
        uiManager.textArr[6].color = Color.green;
        uiManager.textArr[7].color = Color.red;
        // Hidden objects and their children are left out by show and by the engine's frame, so
        // their scripts get no Start or Update until shown.
        uiManager.optionsPanel.SetActive(false);
        uiManager.advancedPanel.SetActive(false);

        pointCloudManager.loadingPanel = uiObject("LoadingPanel", canvas.transform);
        pointCloudManager.loadingBar = slider("LoadingBar", pointCloudManager.loadingPanel.transform, 0);
        pointCloudManager.loadingText = label("LoadingText", pointCloudManager.loadingPanel.transform, "");
        pointCloudManager.matVertex = new Material();

        // The hybrid panel prefab is the same panel, kept under an inactive root out of play.
        GameObject prefabs = new GameObject("Prefabs");
        // Only the Prefabs root is inactive. The panel under it stays active, so a copy made with
        // Object.Instantiate under an active parent takes part in frames at once.
        prefabs.SetActive(false);
        orbitalManager.hybridizedPrefab = orbitalPanel("HybridizedPrefab", prefabs.transform).gameObject;

        cameraMovement = new GameObject("Camera").AddComponent<CameraMovement>();
        eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        // First frame: Start and then Update on every behaviour of an active object, including the
        // camera and event system added just above.
        Engine.runFrame();
    }

    Orbital orbitalPanel(string name, Transform parent)
    {
        Orbital orbital = add<Orbital>(name, parent);
        orbital.headerText = label("Header", orbital.transform, "_");
        // Only N gets options here. L and M start empty, so pick rejects every index for them
        // until something fills them.
        orbital.dropN = add<Dropdown>("N", orbital.transform);
        orbital.dropN.AddOptions(new List<string> { "-", "1", "2", "3" });
        orbital.dropL = add<Dropdown>("L", orbital.transform);
        orbital.dropM = add<Dropdown>("M", orbital.transform);
        orbital.coeff = add<InputField>("Coefficient", orbital.transform);
        return orbital;
    }

    GameObject uiObject(string name, Transform parent)
    {
        GameObject obj = new GameObject(name, typeof(RectTransform));
        // The constructor makes the object a root. Setting parent takes it out of Engine.roots and
        // appends it to the parent's children, which fixes the order in which show prints it.
        obj.transform.parent = parent;
        return obj;
    }

    T add<T>(string name, Transform parent) where T : Component, new()
    {
        return uiObject(name, parent).AddComponent<T>();
    }

    Text label(string name, Transform parent, string text)
    {
        Text label = add<Text>(name, parent);
        label.text = text;
        return label;
    }

    Slider slider(string name, Transform parent, float value)
    {
        Slider slider = add<Slider>(name, parent);
        slider.value = value;
        return slider;
    }

    // Panel 0 is the single-orbital panel; k is hybrid panel k.
    Orbital panel(string[] words, int index)
    {
        // The panel number is 1-based and read from words[index]. For example, "n 2 1" uses
        // hybridizedPanelArray[0], and "n 2" with no third word uses singleOrbital. A number
        // outside the array throws, and run catches and logs it.
        return words.Length > index ? orbitalManager.hybridizedPanelArray[int.Parse(words[index]) - 1].GetComponent<Orbital>() : singleOrbital;
    }

    static void pick(Dropdown dropdown, string option)
    {
        int index = int.Parse(option);
        // An index outside the options, such as any index for an empty L list, throws. run logs
        // it, and the value is left unchanged.
        if (index < 0 || index >= dropdown.options.Count)
        {
            throw new ArgumentException("the dropdown has no option " + index);
        }
        dropdown.value = index;
    }

    /// <summary>
    /// Does one command and returns what it shows: the screen for "show", else an error or "".
    /// </summary>
    public string run(string line)
    {
        // Words are split on spaces with empty entries dropped, so "n  2" and "n 2" are the same
        // command. A blank line returns "" and runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        try
        {
            Text[] labels = uiManager.textArr;
            switch (words[0])
            {
                case "n":
                    Orbital orbital = panel(words, 2);
                    // The dropdown value is set first because the calculate methods run
                    // afterwards. n recomputes L, then M's dependants through calculateL, then the
                    // name; l starts from calculateM; m only renames.
                    pick(orbital.dropN, words[1]);
                    orbital.calculateL();
                    orbital.calculateName();
                    break;
                case "l":
                    orbital = panel(words, 2);
                    pick(orbital.dropL, words[1]);
                    orbital.calculateM();
                    orbital.calculateName();
                    break;
                case "m":
                    orbital = panel(words, 2);
                    pick(orbital.dropM, words[1]);
                    orbital.calculateName();
                    break;
                case "coeff":
                    // The panel number is the second word and the text is the third. For example,
                    // "coeff 1 0.5" puts "0.5" in hybrid panel 1, while a bare "coeff" empties the
                    // single panel's field.
                    orbital = panel(words, 1);
                    orbital.coeff.text = words.Length > 2 ? words[2] : "";
                    orbital.updateOrbitalInfo();
                    break;
                case "single":
                    uiManager.selectUnhybridized();
                    break;
                case "hybrid":
                    uiManager.selectHybridized();
                    break;
                case "add":
                    orbitalManager.addOrbital();
                    break;
                case "remove":
                    // A button that is not interactable takes no click.
                    if (orbitalManager.removeButton.interactable)
                    {
                        orbitalManager.removeOrbital();
                    }
                    break;
                case "generate":
                    pointCloudManager.loadPointCloud();
                    // loadPointCloud may start a coroutine, which runs up to its first yield at
                    // once. The loop then runs frames until no coroutine is left, or until limit -
                    // 1 frames have passed. With the closing frame below, "generate 3" runs three
                    // frames in all, and a missing limit runs until every coroutine ends.
                    int limit = words.Length > 1 ? int.Parse(words[1]) : int.MaxValue;
                    for (int i = 1; i < limit && Engine.coroutineRunning; i++)
                    {
                        Engine.runFrame();
                    }
                    break;
                case "scale":
                    // Each slider command sets the value first and then calls the handler with its
                    // label. A missing or non-numeric word throws before the handler and is
                    // logged.
                    uiManager.orbitalScaleSlider.value = float.Parse(words[1]);
                    uiManager.changeOrbitalScale(labels[0]);
                    break;
                case "color":
                    uiManager.colorScaleSlider.value = float.Parse(words[1]);
                    uiManager.changeColorScale(labels[1]);
                    break;
                case "radius":
                    uiManager.maxRadiusSlider.value = float.Parse(words[1]);
                    // Radius and step also refresh the iterations label, labels[4], after their
                    // own label.
                    uiManager.changeMaxRadius(labels[2]);
                    uiManager.changeIterations(labels[4]);
                    break;
                case "step":
                    uiManager.stepSizeSlider.value = float.Parse(words[1]);
                    uiManager.changeStepSize(labels[3]);
                    uiManager.changeIterations(labels[4]);
                    break;
                case "line":
                    uiManager.lineLengthSlider.value = float.Parse(words[1]);
                    uiManager.changeLineLength(labels[5]);
                    break;
                case "positive":
                    uiManager.rPosSlider.value = float.Parse(words[1]);
                    uiManager.gPosSlider.value = float.Parse(words[2]);
                    uiManager.bPosSlider.value = float.Parse(words[3]);
                    uiManager.changePositiveOrbitalColor(labels[6]);
                    break;
                case "negative":
                    uiManager.rNegSlider.value = float.Parse(words[1]);
                    uiManager.gNegSlider.value = float.Parse(words[2]);
                    uiManager.bNegSlider.value = float.Parse(words[3]);
                    uiManager.changeNegativeOrbitalColor(labels[7]);
                    break;
                case "points":
                    uiManager.selectPointTopology();
                    break;
                case "lines":
                    uiManager.selectLineTopology();
                    break;
                case "reset":
                    uiManager.resetVariables();
                    break;
                case "options":
                    uiManager.optionsPaneltoggle();
                    break;
                case "advanced":
                    uiManager.advancedPaneltoggle();
                    break;
                case "keys":
                    // The axes are held for the given number of frames and then zeroed, so the
                    // closing frame below already sees them at 0.
                    Input.setAxis("Horizontal", float.Parse(words[1]));
                    Input.setAxis("Vertical", float.Parse(words[2]));
                    for (int i = 0; i < int.Parse(words[3]); i++)
                    {
                        Engine.runFrame();
                    }
                    Input.setAxis("Horizontal", 0);
                    Input.setAxis("Vertical", 0);
                    break;
                case "drag":
                    // The pointer-over-UI flag stays as set here until the next drag. Frame one
                    // sees Fire1 pressed, since endFrame clears presses after one frame. Frame two
                    // sees the mouse axes moved. The release is only registered here, so
                    // GetButtonUp is true in the closing frame below.
                    eventSystem.pointerOverGameObject = words.Length > 3 && words[3] == "ui";
                    Input.pressButton("Fire1");
                    Engine.runFrame();
                    Input.setAxis("Mouse X", float.Parse(words[1]));
                    Input.setAxis("Mouse Y", float.Parse(words[2]));
                    Engine.runFrame();
                    Input.setAxis("Mouse X", 0);
                    Input.setAxis("Mouse Y", 0);
                    Input.releaseButton("Fire1");
                    break;
                case "show":
                    StringBuilder screen = new StringBuilder();
                    // Roots print in the order they were added and not later moved under a parent.
                    // No frame runs for show.
                    foreach (GameObject root in Engine.roots)
                    {
                        show(root, "", screen);
                    }
                    return screen.ToString();
                default:
                    // An unknown command returns at once and runs no frame.
                    return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e)
        {
            // As the engine logs an exception from a UI event and goes on.
            Engine.log(e);
        }
        // Each handled command, and each one that threw, ends with this frame. Updates and
        // coroutine steps it causes are therefore visible to the next show.
        Engine.runFrame();
        return "";
    }

    void show(GameObject obj, string indent, StringBuilder screen)
    {
        // An inactive object is skipped along with all its children, so hidden panels and the
        // Prefabs tree never print.
        if (!obj.activeSelf)
        {
            return;
        }
        screen.Append(indent + obj.name);
        Text text = obj.GetComponent<Text>();
        if (text != null)
        {
            screen.Append(" text \"" + text.text + "\" " + text.fontStyle + " " + text.color);
        }
        Slider slider = obj.GetComponent<Slider>();
        if (slider != null)
        {
            screen.Append(" value " + slider.value);
        }
        Dropdown dropdown = obj.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            List<string> options = new List<string>();
            foreach (Dropdown.OptionData option in dropdown.options)
            {
                options.Add(option.text);
            }
            screen.Append(" selected " + dropdown.value + " of [" + string.Join(", ", options) + "]");
        }
        InputField inputField = obj.GetComponent<InputField>();
        if (inputField != null)
        {
            screen.Append(" text \"" + inputField.text + "\"");
        }
        Button button = obj.GetComponent<Button>();
        if (button != null)
        {
            screen.Append(" interactable " + button.interactable);
        }
        MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            Mesh mesh = meshFilter.mesh;
            Vector3 spread = new Vector3();
            foreach (Vector3 v in mesh.vertices)
            {
                // spread is the root mean square of each coordinate over all vertices. For
                // example, vertices (1, 0, 0) and (-3, 0, 0) give x: (1 + 9) / 2 = 5, printed as
                // sqrt 5, (2.24, 0.00, 0.00). With no vertices the loop does not run and the
                // spread is zero.
                spread = spread + new Vector3(v.x * v.x, v.y * v.y, v.z * v.z) * (1f / mesh.vertices.Length);
            }
            screen.Append(" vertices " + mesh.vertices.Length + " " + mesh.GetTopology(0) + " spread " + new Vector3(Mathf.Sqrt(spread.x), Mathf.Sqrt(spread.y), Mathf.Sqrt(spread.z)));
        }
        if (obj.GetComponent<CameraMovement>() != null)
        {
            screen.Append(" position " + obj.transform.localPosition + " angles " + obj.transform.localEulerAngles);
        }
        if (obj.GetComponent<CanvasEvent>() != null)
        {
            screen.Append(" onCanvas " + obj.GetComponent<CanvasEvent>().onCanvas);
        }
        screen.Append("\n");
        // Children are printed in their list order, each level indented by two more spaces.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            show(obj.transform.GetChild(i).gameObject, indent + "  ", screen);
        }
    }
}
