/*
 * Draws a row of level boxes, one per level, with the first currentLevel boxes using onMaterial
 * and the rest using offMaterial. Boxes are cloned from boxTemplate as needed and kept afterwards,
 * and any box beyond totalLevels is hidden rather than destroyed. setLevel does the same layout as
 * setLevelUnscaled and also scales the whole indicator to a fixed width.
 */
using UnityEngine;
using System.Collections.Generic;

using Tyrant;

public class LevelIndicator : MonoBehaviour
{
    public List<Renderer> levelBoxList;
    public GameObject boxTemplate;
    public Material    onMaterial;
    public Material    offMaterial;
    /// <summary>
    /// Distance between neighbouring box centers, in the indicator's local units.
    /// </summary>
    protected float width = 0.8f;

    void Start ()
    {
        if(levelBoxList == null)
        {
            levelBoxList = new List<Renderer>();
        }
    }

    void Update ()
    {
    }


    /// <summary>
    /// Start must have run, or levelBoxList must already be assigned, before this is called.
    /// </summary>
    public void setLevelUnscaled(int currentLevel, int totalLevels)
    {
        //Add any needed boxes
        while(levelBoxList.Count < totalLevels)
        {
            //instantiate a box
            GameObject newBox = (GameObject)Instantiate(boxTemplate);
            // The template must carry a Renderer, because boxes are tracked and recolored through
            // their renderers.
            Renderer newRenderer = newBox.GetComponent<Renderer>();

            newBox.transform.parent = this.transform;
            newBox.transform.localRotation = Quaternion.identity;
            newBox.transform.localPosition = Vector3.zero;
            newBox.transform.localScale = Vector3.one;
            levelBoxList.Add(newRenderer);
        }

        for(int i=0; i<levelBoxList.Count; i++)
        {
            Renderer thisRenderer = levelBoxList[i];
            thisRenderer.gameObject.SetActive(true);
            if(i < currentLevel)
            {
                thisRenderer.material = onMaterial;
            }
            else if(i < totalLevels)
            {
                thisRenderer.material = offMaterial;
            }
            else
            {
                thisRenderer.gameObject.SetActive(false);
                continue;
            }

            // Centers the row on the origin and then negates the offset, so box 0 ends up
            // rightmost. Example: totalLevels 4 and width 0.8 give box 0 (0 - 2 + 0.5) * 0.8 =
            // -1.2, placed at x = 1.2, and box 3 placed at x = -1.2.
            float loc = (i - totalLevels/2.0f + 0.5f) * width;
            thisRenderer.transform.localPosition = new Vector3(-loc, 0, 0);
            thisRenderer.transform.localScale = Vector3.one;
        }
    }


    /// <summary>
    /// The x scale 4 / totalLevels keeps the row about 3.2 units wide for any count. Example: 8
    /// levels span 8 * 0.8 = 6.4 local units, and a scale of 0.5 halves that to 3.2.
    /// </summary>
    public void setLevel(int currentLevel, int totalLevels)
    {
        //work based on a total width of 4
        this.transform.localScale = new Vector3(4.0f/totalLevels, 1.0f, 1.0f);

        //Add any needed boxes
        while(levelBoxList.Count < totalLevels)
        {
            //instantiate a box
            GameObject newBox = (GameObject)Instantiate(boxTemplate);
            Renderer newRenderer = newBox.GetComponent<Renderer>();

            newBox.transform.parent = this.transform;
            newBox.transform.localRotation = Quaternion.identity;
            newBox.transform.localPosition = Vector3.zero;
            newBox.transform.localScale = Vector3.one;
            levelBoxList.Add(newRenderer);
        }

        for(int i=0; i<levelBoxList.Count; i++)
        {
            Renderer thisRenderer = levelBoxList[i];
            thisRenderer.gameObject.SetActive(true);
            if(i < currentLevel)
            {
                thisRenderer.material = onMaterial;
            }
            else if(i < totalLevels)
            {
                thisRenderer.material = offMaterial;
            }
            else
            {
                thisRenderer.gameObject.SetActive(false);
                continue;
            }

            // Same centering as setLevelUnscaled; the parent's x scale is applied on top of these
            // local positions.
            float loc = (i - totalLevels/2.0f + 0.5f) * width;
            thisRenderer.transform.localPosition = new Vector3(-loc, 0, 0);
            thisRenderer.transform.localScale = Vector3.one;
        }
    }
}
