/*
 * Draws an immediate-mode GUI each OnGUI pass, with a label and a button that opens the iTween
 * site in the browser through Application.OpenURL.
 */
using UnityEngine;

namespace GarnoNo.iTweenSamples
{
    public class SampleInfo : MonoBehaviour
    {

        private void OnGUI()
        {
            GUILayout.Label(
                "iTween can spin, shake, punch, move, handle audio, fade color and transparency \n"
                + "and much more with each task needing only one line of code."
            );
            // The label and button are laid out in one row; BeginHorizontal must be matched by
            // EndHorizontal in the same pass.
            GUILayout.BeginHorizontal();
            GUILayout.Label("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
            if (GUILayout.Button("http://itween.pixelplacement.com"))
            {
                Application.OpenURL("http://itween.pixelplacement.com");
            }
            GUILayout.EndHorizontal();
        }
    }
}
