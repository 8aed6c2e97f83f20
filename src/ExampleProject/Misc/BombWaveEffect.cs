using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// The visible wave of a wave bomb: it grows from the blast point to MaxRadius, then goes.
    /// </summary>
    public class BombWaveEffect : MonoBehaviour
    {
        private const float growTime = 0.5f;

        public float MaxRadius;
        private float age;

        private void Update()
        {
            age += Time.deltaTime;
            transform.localScale = Vector3.one * (MaxRadius * Mathf.Clamp01(age / growTime));
            if (age >= growTime)
                Destroy(gameObject);
        }
    }
}
