/*
 * Builds a point-cloud picture of one hydrogen-like orbital, or of a coefficient-weighted sum of
 * the orbitals on OrbitalManager's panels. It samples a spherical grid of radius shells and
 * whole-degree directions. A coroutine walks the shells, keeps each direction by chance, and
 * writes kept positions and sign-based colors into a growing row array. The rows are then cut into
 * meshes of at most limitPoints vertices under one parent GameObject. inProcess stops a second run
 * from starting while one is in progress, and the setters only change the next run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PointCloudManager : MonoBehaviour
{
    public Material matVertex;
    public GameObject loadingPanel;
    public Slider loadingBar;
    public Text loadingText;
    public GameObject optionsPanel;

    GameObject pointCloud;
    /// <summary>
    /// Counts vertices, not samples, so with line topology each kept sample adds two.
    /// </summary>
    int numPoints;
    int numPointGroups;
    int count;
    int iterations;

    float[,] orbitalArr;
    string filename = "Orbital";
    float orbitalScale = 100;
    float colorScale = 7;
    float lineLength = 0.1f;
    /// <summary>
    /// Vertices per mesh: 65000 stays under the 65535 limit of Unity's default 16-bit index buffer,
    /// and because it is even, the two vertices of a line always land in the same mesh.
    /// </summary>
    int limitPoints = 65000;

    /// <summary>
    /// maxRadius times stepSize gives the last shell index; 30 and 10 give shells at r = 0, 0.1,
    /// ... 30.
    /// </summary>
    float maxRadius = 30;
    int stepSize = 10;
    MeshTopology meshTopology = MeshTopology.Lines;

    public bool hybridization;

    public Text unhybridizedOrbital;
    GameObject[] hybridizedArray;

    bool inProcess;
    Color positiveOrbitalColor, negativeOrbitalColor;

    // Start is called before the first frame update
    void Start()
    {
        positiveOrbitalColor = Color.green;
        negativeOrbitalColor = Color.red;
        loadingPanel.SetActive(false);
        iterations = (int)(maxRadius * stepSize);
        // The panel array is read from OrbitalManager's field once here, not on each calculation.
        hybridizedArray = GetComponent<OrbitalManager>().hybridizedPanelArray;
    }

    public void loadPointCloud()
    {
        if (!inProcess)
        {
            inProcess = true;
            // The previous cloud is destroyed before calculateOrbital's early exit, so starting
            // with no orbital chosen leaves no cloud.
            if (pointCloud != null)
            {
                Destroy(pointCloud);
            }
            else
            {
                Debug.Log("Not destroyed");
            }

            StartCoroutine(calculateOrbital());
        }
    }

    IEnumerator calculateOrbital()
    {
        // In single-orbital mode the text "_" means no n is chosen; inProcess is cleared so a
        // later press can run.
        if(!hybridization && unhybridizedOrbital.text.Equals("_"))
        {
            inProcess = false;
            yield break;
        }
        optionsPanel.SetActive(false);
        loadingPanel.SetActive(true);
        loadingText.text = "Calculating";
        loadingBar.value = 0;
        Debug.Log("Start");
        // Each row holds x, y, z, r, g, b and alpha for one vertex. The rows double whenever the
        // next line pair would not fit.
        orbitalArr = new float[7000000, 7];
        count = 0;
        float probability = 0, currentRadius = 0, sign = 0;

        for (int index = 0; index <= iterations; index++)
        {
            // Shell radius: with stepSize 10, index 25 gives r = 2.5.
            currentRadius = (float)index / stepSize; // set r

            float colorVal = 0;
            Color colorType = Color.white;

            float radialPart = 0;
            float[] hybridizedRadialComponents = null;
            // Radial parts depend only on r, so they are computed once per shell rather than once
            // per direction.
            if (!hybridization)
            {
                // The first two characters give n and l, for example "2P" from "2Py"; radialWF
                // returns 0 for any pair it does not list.
                radialPart = radialWF(unhybridizedOrbital.text.Substring(0, 2), currentRadius);
            }
            else
            {
                hybridizedRadialComponents = calcHybridizedRadialComponents(currentRadius);
            }
            for (int elevation = -90; elevation <= 90; elevation++)
            {
                for (int azimuth = 0; azimuth < 360; azimuth++)
                {
                    
                    if (!hybridization)
                    {
                        // Substring(1) drops the n digit and leaves the angular key, for example
                        // "Py".
                        probability = radialPart * angularWF(unhybridizedOrbital.text.Substring(1), elevation, azimuth);
                    }
                    else
                    {
                        probability = getHybridizedProbability(hybridizedRadialComponents, elevation, azimuth);
                    }
                    // sign is +1 or -1 and only picks the color; a zero value gives NaN here, but
                    // that direction is never kept, because the test below needs a chance above 0.
                    sign = Mathf.Abs(probability)/probability;
                    // Squaring the wave function value and multiplying by the shell area 4πr²
                    // gives the radial probability density, so every direction at r = 0 has a
                    // chance of 0.
                    probability *= (probability * 4 * Mathf.PI * currentRadius * currentRadius);
                    // Brightness grows with the density: with colorScale 7, a density of 0.01
                    // gives 17.5, which is truncated per channel below and divided by 255 when
                    // meshes are built.
                    colorVal = Mathf.Abs(probability) * 250 * colorScale;
                    if (sign > 0.5)
                    {
                        colorType = positiveOrbitalColor;
                    }
                    else
                    {
                        colorType = negativeOrbitalColor;
                    }

                    // Rejection sampling: a direction is kept with probability |p| times
                    // cos(elevation), as the whole-degree directions crowd together toward the
                    // poles, so the point density follows the distribution.
                    if (Random.Range(0, 1.0f) < Mathf.Abs(probability) * mycos(elevation))
                    {
                        // Room for two rows is checked because line topology writes two.
                        if (count + 2 > orbitalArr.GetLength(0))
                        {
                            float[,] largerArr = new float[orbitalArr.GetLength(0) * 2, 7];
                            // Array.Copy treats both rank-2 arrays as flat row-major sequences,
                            // and since both have 7 columns, old row k lands in new row k.
                            System.Array.Copy(orbitalArr, largerArr, orbitalArr.Length);
                            orbitalArr = largerArr;
                        }
                        orbitalArr[count, 0] = currentRadius * mycos(elevation) * mycos(azimuth);
                        orbitalArr[count, 1] = currentRadius * mysin(elevation);
                        orbitalArr[count, 2] = currentRadius * mycos(elevation) * mysin(azimuth);
                        orbitalArr[count, 3] = (int)(colorType.r * colorVal);
                        orbitalArr[count, 4] = (int)(colorType.g * colorVal);
                        orbitalArr[count, 5] = (int)(colorType.b * colorVal);
                        orbitalArr[count, 6] = 5;
                        count++;
                        // Line topology adds a second vertex offset by lineLength on each axis,
                        // forming a short segment from the sample; Points topology keeps only the
                        // first vertex.
                        if(meshTopology == MeshTopology.Lines)
                        {
                            orbitalArr[count, 0] = currentRadius * mycos(elevation) * mycos(azimuth) + lineLength;
                            orbitalArr[count, 1] = currentRadius * mysin(elevation) + lineLength;
                            orbitalArr[count, 2] = currentRadius * mycos(elevation) * mysin(azimuth) + lineLength;
                            orbitalArr[count, 3] = (int)(colorType.r * colorVal);
                            orbitalArr[count, 4] = (int)(colorType.g * colorVal);
                            orbitalArr[count, 5] = (int)(colorType.b * colorVal);
                            orbitalArr[count, 6] = 5;
                            count++;
                        }
                    }
                }
            }
            loadingBar.value = (float)index / iterations;
            loadingText.text = (int)(loadingBar.value * 100) + "%";
            // One frame is yielded per shell so the loading bar and percentage redraw.
            yield return null;
        }
        Debug.Log("End");
        numPoints = count;
        // For example, 130001 points with a limit of 65000 give 3 groups: two full groups and a
        // last group of 1. Zero points still give one, empty, group.
        numPointGroups = Mathf.Max(1, Mathf.CeilToInt(numPoints * 1.0f / limitPoints));

        pointCloud = new GameObject(filename);

        // Every group but the last holds exactly limitPoints vertices; the loading display
        // refreshes on every tenth group.
        for (int i = 0; i < numPointGroups - 1; i++)
        {
            InstantiateMesh(i, limitPoints);
            if (i % 10 == 0)
            {
                loadingText.text = numPointGroups.ToString() + " PointGroups loading...";
                loadingBar.value = i / (float)numPointGroups;
                yield return null;
            }
        }

        // The last group takes the remaining vertices: 0 when none were kept, or a full 65000 when
        // there are exactly 130000.
        InstantiateMesh(numPointGroups - 1, numPoints - (numPointGroups - 1) * limitPoints);
        
        loadingPanel.SetActive(false);
        inProcess = false;

    }

    /// <summary>
    /// Init Mesh of meshInd
    /// </summary>
    private void InstantiateMesh(int meshInd, int nPoints)
    {
        // Each mesh object is named filename plus its group index, such as Orbital0.
        GameObject go = new GameObject(filename + meshInd);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        go.GetComponent<Renderer>().material = matVertex;
        go.GetComponent<MeshFilter>().mesh = CreateMesh(meshInd, nPoints);

        go.transform.parent = pointCloud.transform; //Set as child
    }

    /// <summary>
    /// Init mesh with nPoints points, starting at index id * limitPoints
    /// </summary>
    private Mesh CreateMesh(int id, int nPoints)
    {
        Mesh mesh = new Mesh();

        Vector3[] points = new Vector3[nPoints];

        int[] indecies = new int[nPoints];
        Color[] colors = new Color[nPoints];


        for (int i = 0; i < nPoints; i++)
        {
            // Group id reads rows from id * limitPoints onward, so group 1 starts at row 65000.
            points[i] = getPointAt(id * limitPoints + i);
            // Indices are the identity, so each vertex is used once in row order.
            indecies[i] = i;
            colors[i] = getColorAt(id * limitPoints + i);
        }

        mesh.vertices = points;
        mesh.colors = colors;
        mesh.SetIndices(indecies, meshTopology, 0);
        return mesh;
    }

    Vector3 getPointAt(int i)
    {
        // Positions are scaled here, so orbitalScale takes effect when meshes are built, after
        // sampling.
        return new Vector3(orbitalArr[i, 0] * orbitalScale, orbitalArr[i, 1] * orbitalScale, orbitalArr[i, 2] * orbitalScale);
    }

    Color getColorAt(int i)
    {

        // Channels were stored on a 0-255 scale; dividing by 255 brings them into Color's 0-1
        // range, so the stored alpha of 5 becomes 5/255.
        return new Color(orbitalArr[i, 3] / 255f, orbitalArr[i, 4] / 255f, orbitalArr[i, 5] / 255f, orbitalArr[i, 6] / 255f);
    }

    private float[] calcHybridizedRadialComponents(float r)
    {
        int totalOrbitals = GetComponent<OrbitalManager>().totalOrbitals;
        // Holds one radial value per panel, indexed the same way as hybridizedArray.
        float[] radialFunctionArr = new float[totalOrbitals];
        for(int i = 0; i < totalOrbitals; i++)
        {
            // A new panel has no name yet, and "_" means no n was chosen: such a panel keeps 0.
            string name = hybridizedArray[i].GetComponent<Orbital>().orbitalName;
            if (string.IsNullOrEmpty(name) || name.Equals("_"))
            {
                continue;
            }
            radialFunctionArr[i] = radialWF(name.Substring(0, 2), r);
        }
        return radialFunctionArr;
    }

    private float getHybridizedProbability(float[] hybridizedRadialComponents, int i, int j)
    {
        // Sums coefficient × radial part × angular part over the panels at one direction.
        float value = 0;
        int totalOrbitals = GetComponent<OrbitalManager>().totalOrbitals;
        for (int n = 0; n < totalOrbitals; n++)
        {
            // A zero radial part, as for a panel with no orbital chosen, adds nothing.
            if (hybridizedRadialComponents[n] == 0)
            {
                continue;
            }
            // Each panel's coefficient text is parsed on every sample. Empty or non-numeric text
            // counts as 0, so that panel adds nothing.
            float coefficient;
            float.TryParse(hybridizedArray[n].GetComponent<Orbital>().coeff.text, out coefficient);
            value += (coefficient * hybridizedRadialComponents[n] * angularWF(hybridizedArray[n].GetComponent<Orbital>().orbitalName.Substring(1),i,j));
        }
        return value;
    }

    /// <summary>
    /// Calculate Radial wave function by the r value
    /// </summary>
    private float radialWF(string orbital, float r)
    {
        // Keys are matched exactly on the two-character n-l string, and Mathf.Pow(Mathf.Exp(1), x)
        // is e to the x.
        if (orbital.Equals("1S"))
        {
            return 2 * Mathf.Pow(Mathf.Exp(1), -r);
        }
        else if (orbital.Equals("2S"))
        {
            return (2 - r) * Mathf.Pow(Mathf.Exp(1), -0.5f * r) / (2 * Mathf.Sqrt(2));
        }
        else if (orbital.Equals("2P"))
        {
            return r * Mathf.Pow(Mathf.Exp(1), -0.5f * r) / Mathf.Sqrt(24);
        }
        else if (orbital.Equals("3S"))
        {
            return 2 * (1 - r * 2.0f / 3 + 2 * r * r / 27) * Mathf.Pow(Mathf.Exp(1), -r / 3) / Mathf.Sqrt(27);
        }
        else if (orbital.Equals("3P"))
        {
            return r / 27 * (1 - r / 6) * Mathf.Pow(Mathf.Exp(1), -r / 3) * Mathf.Sqrt(32) / Mathf.Sqrt(3);
        }
        else if (orbital.Equals("3D"))
        {
            return r * r * 4.0f / 81 * Mathf.Pow(Mathf.Exp(1), -r / 3) / Mathf.Sqrt(30);
        }
        return 0;
    }

    /// <summary>
    /// Calculate Angular wave function by elevation (y) value and azimuth (x) value
    /// </summary>
    /// <param name="i">Elevation Degree</param>
    /// <param name="j">Azimuth Degree</param>
    /// <returns></returns>
    private float angularWF(string orbital, int i, int j)
    {
        // i is elevation from the equator, so sin(i) plays the part of the cosine of the polar
        // angle; "Pz" therefore follows the stored y coordinate, which also comes from
        // sin(elevation). Unknown keys return 0.
        if (orbital.Equals("S"))
        {
            return 1 / (2 * Mathf.Sqrt(Mathf.PI));
        }
        else if (orbital.Equals("Pz"))
        {
            return Mathf.Sqrt(3 / Mathf.PI) * mysin(i) / 2;
        }
        else if (orbital.Equals("Px"))
        {
            return Mathf.Sqrt(3 / Mathf.PI) * mycos(i) * mycos(j) / 2;
        }
        else if (orbital.Equals("Py"))
        {
            return Mathf.Sqrt(3 / Mathf.PI) * mycos(i) * mysin(j) / 2;
        }
        else if (orbital.Equals("Dz2"))
        {
            return Mathf.Sqrt(5 / Mathf.PI) * (3 * mysin(i) * mysin(i) - 1) / 4;
        }
        else if (orbital.Equals("Dxz"))
        {
            return Mathf.Sqrt(15 / Mathf.PI) * (mysin(i) * mycos(i) * mycos(j)) / 2;
        }
        else if (orbital.Equals("Dyz"))
        {
            return Mathf.Sqrt(15 / Mathf.PI) * (mysin(i) * mycos(i) * mysin(j)) / 2;
        }
        else if (orbital.Equals("Dxy"))
        {
            // Dxy and D(x2-y2) use twice the azimuth, giving four lobes around the vertical axis.
            return Mathf.Sqrt(15 / Mathf.PI) * (mycos(i) * mycos(i) * mysin(2 * j)) / 4;
        }
        else if (orbital.Equals("D(x2-y2)"))
        {
            return Mathf.Sqrt(15 / Mathf.PI) * (mycos(i) * mycos(i) * mycos(2 * j)) / 4;
        }
        return 0;
    }

    private float mysin(int angle)
    {
        // Angles arrive in whole degrees and are converted to radians.
        return Mathf.Sin(Mathf.PI / 180 * angle);
    }

    private float mycos(int angle)
    {
        return Mathf.Cos(Mathf.PI / 180 * angle);
    }

    public void setOrbitalScale(float value)
    {
        orbitalScale = value;
    }

    public void setColorScale(float value)
    {
        colorScale = value;
    }

    public void setMaxRadius(float value)
    {
        // Changing maxRadius or stepSize leaves iterations unchanged until setIterations is
        // called.
        maxRadius = value;
    }

    public void setStepSize(int value)
    {
        stepSize = value;
    }

    public void setLineLength(float value)
    {
        // The slider value is divided by 100, so 10 gives the default 0.1.
        lineLength = (value/100f);
    }

    public void setMeshTopology(MeshTopology meshTopology)
    {
        this.meshTopology = meshTopology;
    }

    public int setIterations()
    {
        // For example 30 × 10 = 300, sampled as 301 shells because the loop includes both ends.
        iterations = (int)(maxRadius * stepSize);
        return iterations;
    }

    public void setPositiveOrbitalColor(Color color)
    {
        // Colors are baked into the vertices, so a new color shows only after the next
        // calculation.
        positiveOrbitalColor = color;
    }

    public void setNegativeOrbitalColor(Color color)
    {
        negativeOrbitalColor = color;
    }
}
