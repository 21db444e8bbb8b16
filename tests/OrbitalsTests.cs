/*
 * Drives the orbital viewer through a SceneHost with text commands, then reads back what the scene
 * holds: panel headers and dropdown options, slider values and labels, the camera's transform, and
 * the meshes under the root named "Orbital". Each test sends its commands through run, then checks
 * the host's components or the generated cloud. The static helpers gather every vertex of every
 * child mesh, so checks on a cloud's shape compare averages of squared coordinates rather than
 * single points.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene and the engine's frame loop are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OrbitalsTests
{
    /// <summary>
    /// xUnit builds a new instance of the test class for each test method, so every test starts
    /// with its own host.
    /// </summary>
    SceneHost host = new SceneHost();

    /// <summary>
    /// Sends the lines in order and stops at the first one whose reply is not the empty string,
    /// failing the test before any later line runs.
    /// </summary>
    void run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.Equal("", host.run(line));
        }
    }

    /// <summary>
    /// Takes the mesh of each child of "Orbital" in child order. With no such root the loop
    /// condition fails at once and the list is empty, which is how tests see that a cloud was
    /// removed.
    /// </summary>
    static List<Mesh> meshes()
    {
        List<Mesh> meshes = new List<Mesh>();
        GameObject cloud = GameObject.Find("Orbital");
        for (int i = 0; cloud != null && i < cloud.transform.childCount; i++)
        {
            meshes.Add(cloud.transform.GetChild(i).GetComponent<MeshFilter>().mesh);
        }
        return meshes;
    }

    /// <summary>
    /// Joins every mesh's vertices, so a line mesh gives both ends of each of its lines.
    /// </summary>
    static List<Vector3> vertices()
    {
        List<Vector3> vertices = new List<Vector3>();
        foreach (Mesh mesh in meshes())
        {
            vertices.AddRange(mesh.vertices);
        }
        return vertices;
    }

    // The mean over the cloud's vertices of what part reads from each.
    static float mean(System.Func<Vector3, float> part)
    {
        // With no vertices this is float 0 / 0, which gives NaN rather than throwing, and any
        // comparison with NaN is false.
        List<Vector3> points = vertices();
        float sum = 0;
        foreach (Vector3 v in points)
        {
            sum += part(v);
        }
        return sum / points.Count;
    }

    static List<string> options(Dropdown dropdown)
    {
        List<string> options = new List<string>();
        foreach (Dropdown.OptionData option in dropdown.options)
        {
            options.Add(option.text);
        }
        return options;
    }

    [Fact]
    public void choosingAnOrbitalFillsTheOptionsAndTheHeader()
    {
        Orbital orbital = host.singleOrbital;
        Assert.Equal("_", orbital.headerText.text);
        // "n 3" offers l from 0 to n - 1; after "l 2", m runs from -2 to 2.
        run("n 3");
        Assert.Equal(new List<string> { "0", "1", "2" }, options(orbital.dropL));
        Assert.Equal("3S", orbital.headerText.text);
        // m takes a dropdown index, not a value: index 2 of -2..2 is m 0, which heads the panel as
        // 3Dz2.
        run("l 2", "m 2");
        Assert.Equal(new List<string> { "-2", "-1", "0", "1", "2" }, options(orbital.dropM));
        Assert.Equal("3Dz2", orbital.headerText.text);
    }

    [Fact]
    public void mIndicesNameThePAndDOrbitals()
    {
        // Names are listed in index order, so for l 1, indices 0 to 2 (m -1, 0, 1) name y, z and
        // x.
        string[] names = { "2Py", "2Pz", "2Px", "3D(x2-y2)", "3Dyz", "3Dz2", "3Dxz", "3Dxy" };
        run("n 2", "l 1");
        for (int i = 0; i < 3; i++)
        {
            run("m " + i);
            Assert.Equal(names[i], host.singleOrbital.headerText.text);
        }
        run("n 3", "l 2");
        for (int i = 0; i < 5; i++)
        {
            run("m " + i);
            Assert.Equal(names[3 + i], host.singleOrbital.headerText.text);
        }
        // Back to l 0, the m options shrink to the single 0.
        run("l 0");
        Assert.Equal(new List<string> { "0" }, options(host.singleOrbital.dropM));
    }

    [Fact]
    public void generatingShowsProgressAndIgnoresAClickWhileItRuns()
    {
        // After "generate 2" the test expects generation still running, with the options panel
        // closed and a percentage shown. The plain generate that follows finishes it, and the
        // single "Orbital" root shows that only one cloud exists.
        run("n 1", "radius 5", "step 2", "options", "generate 2");
        Assert.True(host.pointCloudManager.loadingPanel.activeSelf);
        Assert.False(host.uiManager.optionsPanel.activeSelf);
        Assert.EndsWith("%", host.pointCloudManager.loadingText.text);
        run("generate");
        Assert.False(host.pointCloudManager.loadingPanel.activeSelf);
        Assert.Single(Engine.roots.FindAll(root => root.name == "Orbital"));
        // 1S is round: the directions' crowding toward the poles does not stretch it along y.
        Assert.InRange(mean(v => v.y * v.y) / mean(v => v.x * v.x), 0.8f, 1.25f);
    }

    [Fact]
    public void meshesHoldAtMostTheLimitInLinePairs()
    {
        run("n 1", "radius 5", "step 2", "line 50", "generate");
        List<Mesh> cloud = meshes();
        Assert.True(cloud.Count > 1);
        for (int i = 0; i < cloud.Count; i++)
        {
            Vector3[] points = cloud[i].vertices;
            Assert.Equal(MeshTopology.Lines, cloud[i].GetTopology(0));
            // Every mesh but the last is full at 65000 vertices. The last may hold fewer, but
            // always an even count, so no line loses its second end.
            Assert.True(i < cloud.Count - 1 ? points.Length == 65000 : points.Length <= 65000 && points.Length % 2 == 0);
            // Line length 50 on the slider is 0.5, times the orbital scale of 100.
            Assert.Equal(points[0].x + 50, points[1].x, 2);
            Assert.Equal(points[0].y + 50, points[1].y, 2);
            Assert.Equal(points[0].z + 50, points[1].z, 2);
        }
        // 100 steps a unit keep about 7.8 million line ends, more than the first 7 million rows.
        run("radius 3", "step 100", "generate");
        // The loading panel is gone, so this large run finished.
        Assert.False(host.pointCloudManager.loadingPanel.activeSelf);
        // 7000000 / 65000 is 107 in integer division. More than 108 meshes means at least 108 full
        // ones, or 7020000 vertices.
        Assert.True(meshes().Count > 7000000 / 65000 + 1);
    }

    [Fact]
    public void choosingNoOrbitalDrawsNothingAndRemovesTheOldCloud()
    {
        run("n 2", "radius 4", "step 1", "generate");
        Assert.NotEmpty(meshes());
        // "n 0" picks no orbital, and the header goes back to "_". Generating then deletes the old
        // root, and Find returns null.
        run("n 0");
        Assert.Equal("_", host.singleOrbital.headerText.text);
        run("generate");
        Assert.Null(GameObject.Find("Orbital"));
        Assert.False(host.pointCloudManager.loadingPanel.activeSelf);
    }

    [Fact]
    public void modeButtonsSwitchHybridization()
    {
        // The chosen mode's label turns bold and the other turns normal.
        run("hybrid");
        Assert.True(host.pointCloudManager.hybridization);
        Assert.Equal(FontStyle.Bold, host.uiManager.hybridizedText.fontStyle);
        Assert.Equal(FontStyle.Normal, host.uiManager.unhybridizedText.fontStyle);
        run("single");
        Assert.False(host.pointCloudManager.hybridization);
        Assert.Equal(FontStyle.Bold, host.uiManager.unhybridizedText.fontStyle);
    }

    [Fact]
    public void panelsAreAddedAndRemovedButNeverBelowOne()
    {
        OrbitalManager manager = host.orbitalManager;
        // From one panel, two adds make three. The third is headed "Orbital 3", counting from 1,
        // and its dropN is its own object, not the second panel's.
        run("add", "add");
        Assert.Equal(3, manager.totalOrbitals);
        Assert.Equal("Orbital 3", manager.hybridizedPanelArray[2].GetComponent<Orbital>().headerText.text);
        Assert.NotSame(manager.hybridizedPanelArray[1].GetComponent<Orbital>().dropN, manager.hybridizedPanelArray[2].GetComponent<Orbital>().dropN);
        Assert.True(manager.removeButton.interactable);
        // Once a single panel remains, the remove button is disabled. A direct removeOrbital call
        // still keeps that panel and HybridizedPrefab1.
        run("remove", "remove");
        Assert.Equal(1, manager.totalOrbitals);
        Assert.Null(GameObject.Find("HybridizedPrefab2"));
        Assert.False(manager.removeButton.interactable);
        manager.removeOrbital();
        Assert.Equal(1, manager.totalOrbitals);
        Assert.NotNull(GameObject.Find("HybridizedPrefab1"));
    }

    [Fact]
    public void hybridPanelsNameTheirOrbitalsInTheFormula()
    {
        // In hybrid mode a trailing number picks the panel, counted from 1. The formula puts each
        // coefficient in brackets before its orbital's name.
        run("hybrid", "n 2 1", "coeff 1 0.5", "add", "n 2 2", "l 1 2", "m 2 2", "coeff 2 -0.5");
        Assert.Equal("Orbital 2 : 2Px", host.orbitalManager.hybridizedPanelArray[1].GetComponent<Orbital>().headerText.text);
        Assert.Equal("(0.5) * 2S + (-0.5) * 2Px", host.orbitalManager.hybridizedOrbitalText.text);
    }

    [Fact]
    public void hybridCloudCombinesEveryPanelWithItsCoefficient()
    {
        // 2S plus 2Px leans along x; 2Px alone, with the 2S coefficient at 0, does not.
        run("hybrid", "n 2 1", "coeff 1 1", "add", "n 2 2", "l 1 2", "m 2 2", "coeff 2 1", "radius 10", "step 2", "points", "generate");
        // With both coefficients at 1, the mean x is beyond 50 in size. With 2S at 0, the
        // symmetric 2Px alone averages near 0.
        Assert.True(Mathf.Abs(mean(v => v.x)) > 50);
        run("coeff 1 0", "generate");
        Assert.True(Mathf.Abs(mean(v => v.x)) < 20);
        // All coefficients 0 keep no points: an empty cloud, and the loading panel goes.
        run("coeff 2 0", "generate");
        Assert.Empty(vertices());
        Assert.False(host.pointCloudManager.loadingPanel.activeSelf);
        // An empty coefficient adds nothing, nor does a new panel with no orbital: 2S alone.
        run("coeff 1 1", "coeff 2", "add", "generate");
        Assert.True(vertices().Count > 0 && Mathf.Abs(mean(v => v.x)) < 20);
        Assert.False(host.pointCloudManager.loadingPanel.activeSelf);
    }

    [Fact]
    public void settingsShowTheirValuesAndReachTheNextGeneration()
    {
        run("n 1", "scale 50", "color 3", "radius 4", "step 2", "line 20", "positive 0 0 1", "negative 1 1 0", "points");
        Text[] labels = host.uiManager.textArr;
        Assert.Equal("Orbital Scale : 50", labels[0].text);
        Assert.Equal("Color Intensity : 3", labels[1].text);
        Assert.Equal("Maximum Radius : 4", labels[2].text);
        Assert.Equal("Step Size : 2", labels[3].text);
        // Iterations are radius times step: 4 * 2 = 8 here, and the defaults give 30 * 10 = 300.
        Assert.Equal("Iterations to perform : 8", labels[4].text);
        Assert.Equal("Line Length : 20", labels[5].text);
        Assert.Equal(new Color(0, 0, 1), labels[6].color);
        Assert.Equal(new Color(1, 1, 0), labels[7].color);
        Assert.Equal(FontStyle.Bold, host.uiManager.pointTopologyText.fontStyle);
        run("generate");
        Assert.Equal(MeshTopology.Points, meshes()[0].GetTopology(0));
        // 1S is positive everywhere: every point takes the positive colour, within radius 4 at scale 50.
        foreach (Mesh mesh in meshes())
        {
            foreach (Color color in mesh.colors)
            {
                // The positive colour is (0, 0, 1), so red and green stay 0 on every point.
                Assert.True(color.r == 0 && color.g == 0);
            }
        }
        // Radius 4 at scale 50 keeps points within 200 of the origin, so the mean squared distance
        // is at most 40000.
        Assert.True(mean(v => v.x * v.x + v.y * v.y + v.z * v.z) <= 200 * 200);
    }

    [Fact]
    public void resetPutsEverySettingBackToItsDefault()
    {
        run("scale 50", "color 3", "radius 4", "step 2", "line 20", "positive 0 0 1", "negative 1 1 0", "points", "reset");
        UIManager ui = host.uiManager;
        // The defaults in slider order: scale, colour, radius, step, line length, then the
        // positive and negative RGB.
        Assert.Equal(new float[] { 100, 7, 30, 10, 10, 0, 1, 0, 1, 0, 0 }, new float[] { ui.orbitalScaleSlider.value, ui.colorScaleSlider.value,
            ui.maxRadiusSlider.value, ui.stepSizeSlider.value, ui.lineLengthSlider.value, ui.rPosSlider.value, ui.gPosSlider.value,
            ui.bPosSlider.value, ui.rNegSlider.value, ui.gNegSlider.value, ui.bNegSlider.value });
        Assert.Equal("Iterations to perform : 300", ui.textArr[4].text);
        Assert.Equal(Color.green, ui.textArr[6].color);
        Assert.Equal(FontStyle.Bold, ui.lineTopologyText.fontStyle);
    }

    [Fact]
    public void optionsAndAdvancedPanelsOpenOneAtATime()
    {
        GameObject options = host.uiManager.optionsPanel, advanced = host.uiManager.advancedPanel;
        run("options");
        Assert.True(options.activeSelf && !advanced.activeSelf);
        // Opening advanced closes options, and pressing it again closes advanced, so each button
        // toggles its own panel.
        run("advanced");
        Assert.True(!options.activeSelf && advanced.activeSelf);
        run("advanced");
        Assert.True(!options.activeSelf && !advanced.activeSelf);
    }

    [Fact]
    public void keysMoveTheCameraAlongItsOwnAxesFasterWhileHeld()
    {
        Transform camera = host.cameraMovement.transform;
        // Two held frames step (0.016 * 10)^2 then (0.016 * 11)^2; letting go resets the speed-up.
        run("keys 1 0 2", "keys 1 0 1");
        // The two held frames, then one frame of a fresh press after letting go: 0.0256 + 0.030976
        // + 0.0256 = 0.082176.
        Assert.Equal(0.0256f + 0.030976f + 0.0256f, camera.localPosition.x, 4);
        // A drag of 45 turns it 90 degrees to the right, so forward is then along x.
        run("drag 45 0", "keys 0 1 1");
        Assert.Equal(90, camera.localEulerAngles.y);
        // After the turn, one forward frame adds the first-frame step 0.0256 to x and leaves z at
        // 0, so movement follows the camera's own axes.
        Assert.Equal(0.0256f + 0.030976f + 0.0256f + 0.0256f, camera.localPosition.x, 4);
        Assert.Equal(0, camera.localPosition.z, 4);
    }

    [Fact]
    public void dragsThatStartOverTheUiDoNotTurnAndReleaseOverItEnds()
    {
        Transform camera = host.cameraMovement.transform;
        // A drag that starts over the UI leaves the yaw at 0.
        run("drag 45 0 ui");
        Assert.Equal(0, camera.localEulerAngles.y);
        // The press starts off the UI and the release lands over it. Mouse movement after that
        // must not turn the camera, so the release still ends the drag.
        host.eventSystem.pointerOverGameObject = false;
        Input.pressButton("Fire1");
        Engine.runFrame();
        host.eventSystem.pointerOverGameObject = true;
        Input.releaseButton("Fire1");
        Engine.runFrame();
        Input.setAxis("Mouse X", 45);
        Engine.runFrame();
        Assert.Equal(0, camera.localEulerAngles.y);
    }

    [Fact]
    public void canvasEventTellsWhetherThePointerIsOverTheUi()
    {
        // onCanvas follows whether the drag command put the pointer over the UI.
        run("drag 0 0 ui");
        Assert.True(host.canvasEvent.onCanvas);
        run("drag 0 0");
        Assert.False(host.canvasEvent.onCanvas);
    }

    [Fact]
    public void dOrbitalsLieAlongTheirAxisAndInTheirPlane()
    {
        // The x-z plane's lobes: between the axes when (2xz)^2 outweighs (x^2 - z^2)^2, on them when not.
        System.Func<float> betweenAxes = () => mean(v => 4 * v.x * v.x * v.z * v.z) / mean(v => (v.x * v.x - v.z * v.z) * (v.x * v.x - v.z * v.z));
        run("n 3", "l 2", "radius 20", "step 1", "points", "m 2", "generate");
        // Index 2, headed 3Dz2, is expected to stretch along y, with mean y^2 above twice mean
        // x^2.
        Assert.True(mean(v => v.y * v.y) > 2 * mean(v => v.x * v.x));
        run("m 4", "generate");
        // Index 4, headed 3Dxy, is expected to lie flat with its lobes between the x and z axes.
        // Index 0, headed 3D(x2-y2), lies flat with its lobes on them.
        Assert.True(mean(v => v.y * v.y) < mean(v => v.x * v.x) && betweenAxes() > 2);
        run("m 0", "generate");
        Assert.True(mean(v => v.y * v.y) < mean(v => v.x * v.x) && betweenAxes() < 0.5f);
    }
}
