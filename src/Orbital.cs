/*
 * Backs one orbital panel whose three dropdowns choose n, l and m. The chosen indices become an
 * orbital name such as "2Py", which the point cloud code later splits into a radial and an angular
 * part. calculateL and calculateM rebuild the dependent option lists. calculateName then refreshes
 * the header and, in hybridization mode, this panel's term in the combined formula shown by
 * OrbitalManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Orbital : MonoBehaviour
{
    public int orbitalNum;
    public string orbitalName;
    public string orbitalInfo;
    public Dropdown dropN, dropL, dropM;
    public Text headerText;
    public InputField coeff;

    public void updateOrbitalInfo()
    {
        // Both managers are looked up on a GameObject named ScriptsManager on each call.
        if (GameObject.Find("ScriptsManager").GetComponent<PointCloudManager>().hybridization)
        {
            // For example, coeff text 0.5 and name 2S give "(0.5) * 2S".
            orbitalInfo = "(" + coeff.text + ") * " + orbitalName;
            GameObject.Find("ScriptsManager").GetComponent<OrbitalManager>().calculateHybridizedOrbitalText();
            headerText.text = "Orbital " + orbitalNum + " : " + orbitalName;
        }
        else
        {
            headerText.text = orbitalName;
        }
    }

    public void calculateL()
    {
        int n = dropN.value;
        // Index 0 of the n dropdown means no n is chosen; the L and M lists are left as they are.
        if (n == 0)
        {
            return;
        }
        List<string> temp = new List<string>();
        // l runs from 0 to n - 1, so n = 3 gives the options 0, 1 and 2.
        for (int i = 0; i < n; i++)
        {
            temp.Add("" + i);
        }
        dropL.ClearOptions();
        dropL.AddOptions(temp);
        dropL.value = 0;
        // Called directly so the M list always matches the reset L.
        calculateM();
    }

    public void calculateM()
    {
        int l = dropL.value;
        List<string> temp = new List<string>();
        // For l = 2 this lists -2 to 2, five options.
        for (int i = -l; i <= l; i++)
        {
            temp.Add("" + i);
        }
        dropM.ClearOptions();
        dropM.AddOptions(temp);
        dropM.value = 0;
    }

    public void calculateName()
    {
        if (dropN.value == 0)
        {
            orbitalName = "_";
            updateOrbitalInfo();
            return;
        }
        string str = dropN.value.ToString();
        // The dropdown indices are used directly: the n index is the digit written, and the m
        // index, not the listed m value, picks the suffix, so for l = 1 index 0 gives y, 1 gives z
        // and 2 gives x.
        switch (dropL.value)
        {
            case 0:
                str += "S";
                break;
            case 1:
                str += "P";
                switch (dropM.value)
                {
                    case 0:
                        str += "y";
                        break;
                    case 1:
                        str += "z";
                        break;
                    case 2:
                        str += "x";
                        break;
                    default:
                        str += "";
                        break;
                }
                break;
            case 2:
                str += "D";
                switch (dropM.value)
                {
                    case 0:
                        str += "(x2-y2)";
                        break;
                    case 1:
                        str += "yz";
                        break;
                    case 2:
                        str += "z2";
                        break;
                    case 3:
                        str += "xz";
                        break;
                    case 4:
                        str += "xy";
                        break;
                    default:
                        str += "";
                        break;
                }
                break;
            default:
                str += "";
                break;

        }
        orbitalName = str;
        updateOrbitalInfo();
    }
}
