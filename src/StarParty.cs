/*
 * Bursts star particles around a rectangle. Show clones the particle template amount times under
 * this object. It starts each clone with its index, the canvas scale and a maximum speed scaled by
 * size. OnEnable can first move the party onto the game view at its current world position, then
 * play it.
 */
using UnityEngine;
using DigIt;

public class StarParty : MonoBehaviour {

    public Transform particlePrefab;

    public RectTransform rectTRN;
    public RectTransform partyTRN;

    public bool playOnEnable;
    public bool moveOnEnable;
    public int amount = 20;
    public float maxSpeed = 1f;

    float size = 1;

    private void OnEnable () {
        if (moveOnEnable) {
            RectTransform parent = GameView.instance.transform as RectTransform;
            RectTransform canvasRect = UIManager.instance.canvasTransform;

            //set new parent
            transform.SetParent(parent);
            transform.localScale = Vector3.one;

            // Converts the world position to viewport coordinates, shifts it by the canvas pivot
            // and multiplies by the canvas size. Example: viewport (0.75, 0.5) on a 1080 × 1920
            // canvas with a centre pivot gives (270, 0).
            Vector3 pos = Camera.main.WorldToViewportPoint(transform.position) - (Vector3)canvasRect.pivot;
            pos.x *= canvasRect.sizeDelta.x;
            pos.y *= canvasRect.sizeDelta.y;
            pos.z = -1;
            rectTRN.anchoredPosition3D = pos;
        }

        if (playOnEnable == false) {
            return;
        }

        Show();
    }

    void Start () {

    }

    public void Show (float size) {
        transform.localScale = Vector3.one * size;
        // The size stays stored, so later plain Show calls keep the scaled speed.
        this.size = size;
        Show();
    }

    public void Show () {
        // Without a game manager nothing is spawned.
        if (GameManager.instance == null) {
            return;
        }

        float screenScale = UIManager.instance.canvasTransform.localScale.x;

        for (int i = 0; i < amount; i++) {
            GameObject go = Instantiate(particlePrefab.gameObject);
            go.transform.SetParent(transform);
            go.SetActive(true);
            go.transform.localScale = Vector3.one;

            go.GetComponent<StarParticle>().Init(partyTRN, i, amount, screenScale, maxSpeed * size );
        }
    }
}
