/*
 * A base component that caches lookups of common sibling components and offers scale-in and
 * scale-out tweens through iTween. Each property calls GetComponent on first use, stores the
 * result and returns the stored reference afterwards. ScaleIn and ScaleOut give their tweens
 * names, so each one can stop the other before it starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    public class RGMonoBehaviour : MonoBehaviour
    {
        Rigidbody2D _rigidbody2d;
        /// <summary>
        /// ?? tests plain C# null rather than Unity's overloaded null check, so a component
        /// destroyed after it was cached stays cached.
        /// </summary>
        protected Rigidbody2D rigidbody2d { get { return _rigidbody2d ?? (_rigidbody2d = GetComponent<Rigidbody2D>()); } }

        Rigidbody _rigidbody;
        protected Rigidbody rigidbody { get { return _rigidbody ?? (_rigidbody = GetComponent<Rigidbody>()); } }

        SpriteRenderer _spriteRenderer;
        protected SpriteRenderer spriteRenderer { get { return _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>()); } }

        MeshRenderer _meshRenderer;
        protected MeshRenderer meshRenderer { get { return _meshRenderer ?? (_meshRenderer = GetComponent<MeshRenderer>()); } }

        MeshFilter _meshFilter;
        protected MeshFilter meshFilter { get { return _meshFilter ?? (_meshFilter = GetComponent<MeshFilter>()); } }

        TrailRenderer _trailRenderer;
        protected TrailRenderer trailRenderer { get { return _trailRenderer ?? (_trailRenderer = GetComponent<TrailRenderer>()); } }

        ParticleSystem _particleSystem;
        protected ParticleSystem particleSystem { get { return _particleSystem ?? (_particleSystem = GetComponent<ParticleSystem>()); } }

        Animator _animator;
        protected Animator animator { get { return _animator ?? (_animator = GetComponent<Animator>()); } }

        Image _image;
        protected Image image { get { return _image ?? (_image = GetComponent<Image>()); } }

        RectTransform _rectTransform;
        public RectTransform rectTransform { get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); } }

        /// <summary>
        /// These hold the enum's zero value unless a subclass assigns them.
        /// </summary>
        protected iTween.EaseType scaleInEase;
        protected iTween.EaseType scaleOutEase;

        public void ScaleIn(float time)
        {
            // Scales back to (1, 1, 1).
            ScaleIn(time, Vector3.one);
        }

        public void ScaleIn(float time, Vector3 scale)
        {
            // Stops a running ScaleOut so the two tweens do not drive the scale against each
            // other.
            iTween.StopByName(gameObject, "ScaleOut");
            iTween.ScaleTo(gameObject, iTween.Hash("name", "ScaleIn", "scale", scale, "time", time, "easetype", scaleInEase));
        }

        public void ScaleOut(float time)
        {
            iTween.StopByName(gameObject, "ScaleIn");
            // Shrinks to zero scale while the object stays active.
            iTween.ScaleTo(gameObject, iTween.Hash("name", "ScaleOut", "scale", Vector3.zero, "time", time, "easetype", scaleOutEase));
        }
    }
}
