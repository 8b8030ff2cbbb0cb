/*
 * Bursts a splitter into amount chunks scattered around its centre. All chunks share one random
 * life time of 1 to 2 seconds, and the root is destroyed after that same time.
 */
using UnityEngine;

public class SplitterScript : MonoBehaviour {
    public SplitterPart prefab;

    public void Init (int amount, float radius) {
        float lifeTime = Random.Range(1f, 2f);
        float randomSpread = 9f;
        

        Destroy(gameObject, lifeTime);

        for (int i = 0; i < amount; i++) {
            // Index 0 reuses the object that prefab refers to, so only amount − 1 copies are made.
            SplitterPart part = prefab;
            if (i > 0) {
                part = Instantiate(prefab);
            }

            float angle = Random.value * 360;
            float distance = RSLerp.EaseOutQuad(1f, radius, Random.value, 1f);
            // Depth is 5 plus up to ±4.5, so it ranges from 0.5 to 9.5.
            float offsetZ = 5f + Random.Range(-randomSpread/2f, randomSpread/2f);

            part.transform.SetParent(transform);
            part.transform.eulerAngles = Vector3.forward * angle;
            part.transform.localPosition = Vector3.right * RSMath.Cos(angle) * distance + Vector3.up * RSMath.Sin(angle) * distance + Vector3.forward * offsetZ;

            part.Init(Random.Range(0.4f, 0.8f), lifeTime);
        }
    }
}
