/*
 * Shows a "perfect xN" label, with N one above the current perfect streak. It pops the text in to
 * ScaleSize, and once that scale finishes, fades its alpha from 1 to 0 over 0.75s.
 */
using UnityEngine;
using GarnoNo;
using TMPro;
using UnityEngine.UI;

public class PerfectText : RGMonoBehaviour
{
    private TextMeshProUGUI _text;
    public float ScaleSize = 1;

    private TextMeshProUGUI text => _text ?? (_text = GetComponent<TextMeshProUGUI>());
    
    public void ShowRoutine()
    {
        text.text = $"perfect <size=80%>x<size=100%>{GameManager.Instance.PerfectStreak + 1}";
        
        iTween.Stop(gameObject);
        transform.localScale = Vector3.zero;
        OnFadeUpdate(0);
        
        iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.one * ScaleSize,"time",0.25f,
            "easetype",iTween.EaseType.easeOutBack,"oncomplete", "OnScaleComplete"));
    }
    
    private void OnScaleComplete()
    {
        iTween.ValueTo(gameObject,iTween.Hash("from",0f,"to",1f,"time",0.75f,"easetype"
            ,iTween.EaseType.easeInCirc,"onupdate","OnFadeUpdate"));
    }
    
    void OnFadeUpdate(float val)
    {
        // InverseLerp(1,0,val) turns the tween value 0..1 into alpha 1..0. That is why ShowRoutine
        // calling OnFadeUpdate(0) makes the text fully opaque before it scales in.
        float alpha = Mathf.InverseLerp(1,0,val);
        text.color = text.color.ChangeAlpha(alpha);
    }
}
