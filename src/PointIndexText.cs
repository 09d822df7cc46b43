/*
 * Shows a point's number as world-space text. Setting Index updates the label, LightText makes it
 * fully opaque and pops its scale, and SetColor and ChangeSortingLayer change how it is drawn.
 */
using GarnoNo;
using UnityEngine;
using TMPro;

public class PointIndexText : RGMonoBehaviour
{
    [SerializeField] private TextMeshPro text;
    private float initialAlpha;
    private int index;

    public int Index
    {
        get {return index;}
        set
        {
            index = value;
            text.text = index.ToString();
        }
    }

    private void Awake()
    {
        initialAlpha = text.color.a;
    }

    public void Reset()
    {
        iTween.Stop(gameObject);
    }
    
    public void SetColor(Color color)
    {
        text.color = color;
    }

    public void LightText()
    {
        iTween.Stop(gameObject);
        text.color = text.color.ChangeAlpha(1);
        // The scale is read before enlarging so the tween returns to it. The iTween.Stop above
        // keeps a repeated call from taking an already enlarged scale as its base.
        Vector3 initialScale = transform.localScale;
        transform.localScale *= 1.25f;
        
        iTween.ScaleTo(gameObject, new System.Collections.Hashtable
        {
            {"x", initialScale.x},
            {"y", initialScale.y},
            {"time", 0.25f},
            {"easetype", iTween.EaseType.easeInSine},
        });
    }
	
    public void ChangeSortingLayer(string sortingLayer)
    {
        text.renderer.sortingLayerName = sortingLayer;
    }
}
