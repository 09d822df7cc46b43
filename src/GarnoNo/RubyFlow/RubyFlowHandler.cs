using System.Collections;
using GarnoNo.RubyFlow;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo
{
    /// <summary>
    /// Flies clones of the ruby icon from a start to a target icon. Each icon carries a share of the
    /// amount, reports it through the OnRubyReach callbacks on arrival and is destroyed; the shares
    /// add up to the amount spawned.
    /// </summary>
    public class RubyFlowHandler : MonoBehaviour
    {
        [SerializeField] private GameObject rubyTemplate;
        [SerializeField] private DistortedMovementSettings distortedSettings;
        [SerializeField] private TwoStepMovementSettings twoStepSettings;

        private Camera referenceCamera;
        private UnityAction<ulong> onRubyReach;

        public RubyFlowHandler SetReferenceCamera(Camera camera)
        {
            referenceCamera = camera;
            return this;
        }

        public RubyFlowHandler AddOnRubyReach(UnityAction<ulong> action)
        {
            onRubyReach += action;
            return this;
        }

        /// <summary>
        /// The icons head for the target at once, pushed aside by a random distortion that fades out.
        /// </summary>
        public void SpawnRubyFlowDistorted(ulong amount, ulong speed, int maxRubyCount, Transform start, Transform target)
        {
            ulong[] shares = SplitAmount(amount, speed, maxRubyCount);
            for (int i = 0; i < shares.Length; i++)
            {
                StartCoroutine(MoveDistorted(SpawnRuby(start), target, shares[i], i * distortedSettings.Delay));
            }
        }

        /// <summary>
        /// The icons first spread out around the start, then move to the target.
        /// </summary>
        public void SpawnRubyFlowTwoStep(ulong amount, ulong speed, int maxRubyCount, Transform start, Transform target)
        {
            ulong[] shares = SplitAmount(amount, speed, maxRubyCount);
            for (int i = 0; i < shares.Length; i++)
            {
                StartCoroutine(MoveTwoStep(SpawnRuby(start), target, shares[i], i * twoStepSettings.Delay));
            }
        }

        /// <summary>
        /// speed is the rubies one icon carries (0 counts as 1): 300 at speed 15 flies 20 icons, 50
        /// at speed 5 flies 10, 7 at speed 0 flies 7; at least one icon and at most maxRubyCount.
        /// The remainder goes one ruby each to the first icons.
        /// </summary>
        private static ulong[] SplitAmount(ulong amount, ulong speed, int maxRubyCount)
        {
            if (amount == 0)
            {
                return new ulong[0];
            }

            ulong count = amount / (speed > 0 ? speed : 1);
            if (count > (ulong)maxRubyCount)
            {
                count = (ulong)maxRubyCount;
            }
            if (count < 1)
            {
                count = 1;
            }

            ulong[] shares = new ulong[count];
            for (ulong i = 0; i < count; i++)
            {
                shares[i] = amount / count + (i < amount % count ? 1UL : 0UL);
            }
            return shares;
        }

        private GameObject SpawnRuby(Transform start)
        {
            GameObject ruby = Instantiate(rubyTemplate, transform);
            ruby.SetActive(true);
            // UI starts share the icons' space; a start in the game world is placed where the
            // reference camera shows it on screen.
            ruby.transform.position = start is RectTransform ? start.position : referenceCamera.WorldToScreenPoint(start.position);
            return ruby;
        }

        private IEnumerator MoveDistorted(GameObject ruby, Transform target, ulong share, float delay)
        {
            yield return new WaitForSeconds(delay);

            DistortedMovementSettings settings = distortedSettings;
            Vector2 direction = (settings.DistortionDirection + Helper.DegreeToDirection(Random.Range(0f, 360f))).normalized;
            Vector3 distortion = direction * settings.DistortionMagnitude * settings.Speed;
            float timer = 0f;

            while (true)
            {
                Vector3 toTarget = target.position - ruby.transform.position;
                float step = settings.Speed * Time.deltaTime;
                if (toTarget.magnitude <= step)
                {
                    break;
                }

                timer += Time.deltaTime;
                float fade = 1f - Mathf.Clamp01(timer / settings.DistortionFadeTime);
                ruby.transform.position += toTarget.normalized * step + distortion * fade * Time.deltaTime;
                yield return null;
            }

            Reach(ruby, share);
        }

        private IEnumerator MoveTwoStep(GameObject ruby, Transform target, ulong share, float delay)
        {
            yield return new WaitForSeconds(delay);

            TwoStepMovementSettings settings = twoStepSettings;
            Vector2 direction = (settings.SpreadDirection + Helper.DegreeToDirection(Random.Range(0f, 360f))).normalized;
            float distance = Random.Range(settings.SpreadMinSpeed, settings.SpreadMaxSpeed) * settings.SpreadTime;
            Vector3 spreadPosition = ruby.transform.position + (Vector3)(direction * distance);
            iTween.MoveTo(ruby, iTween.Hash(
                "x", spreadPosition.x,
                "y", spreadPosition.y,
                "time", settings.SpreadTime,
                "easetype", settings.SpreadEaseType));
            yield return new WaitForSeconds(settings.SpreadTime);

            iTween.MoveTo(ruby, iTween.Hash(
                "x", target.position.x,
                "y", target.position.y,
                "time", settings.MoveTime,
                "easetype", settings.MoveEaseType));
            yield return new WaitForSeconds(settings.MoveTime);

            Reach(ruby, share);
        }

        private void Reach(GameObject ruby, ulong share)
        {
            Destroy(ruby);
            if (onRubyReach != null)
            {
                onRubyReach(share);
            }
        }
    }
}
