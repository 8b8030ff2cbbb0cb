/*
 * Makes one sand chunk that shrinks away and plays impact sounds. Init tints the renderer with the
 * game's sand texture and colour, stores size and life time, then starts the Shrink coroutine.
 * While the chunk lives, each hard enough collision picks a clip set from the surface tag and
 * plays a random clip whose volume grows with impact speed and chunk size.
 */
using DigIt;
using System.Collections;
using UnityEngine;

public class SplitterPart : MonoBehaviour {
    public float size;
    public float lifeTime;
    public Renderer renderer;
    public AudioSource audioSource;

    public AudioClip[] sandClips;
    public AudioClip[] woodClips;
    public AudioClip[] wallClips;

    private AudioClip[] audioClips;

	public void Init (float size, float lifeTime) {
        renderer.material.SetTexture("_MainTex", GameManager.instance.sandTexture);
        renderer.material.SetColor("_Color", GameManager.instance.sandColor);

        this.size = size;
        this.lifeTime = lifeTime;

        StartCoroutine("Shrink");
    }

    /// <summary>
    /// Eases the scale from size to almost zero with a cubic ease-in over lifeTime, then destroys
    /// the chunk. It counts unscaled time, so Time.timeScale does not slow it.
    /// </summary>
    IEnumerator Shrink () {
        float elapsedTime = 0f;
        float duration = lifeTime;

        float startSize = size;
        float endSize = 0.00001f;

        while (elapsedTime < duration) {
            float scale = RSLerp.EaseInCubic(startSize, endSize, elapsedTime, duration);
            transform.localScale = Vector3.one * scale;
            
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    void OnCollisionEnter2D (Collision2D collision) {
        // Hits below 8 units of relative speed stay silent, and so does every hit while sound is
        // off.
        if (collision.relativeVelocity.magnitude < 8 || SettingsView.instance.soundOn == false) {
            return;
        }


        AudioClip[] clips = new AudioClip[] { };
        // Stone shares the wall clips. A tag matching none of these keeps the empty set, which
        // returns below.
        if (collision.collider.tag == "soil") clips = sandClips;
        if (collision.collider.tag == "wood") clips = woodClips;
        if (collision.collider.tag == "wall") clips = wallClips;
        if (collision.collider.tag == "stone") clips = wallClips;

        // While a clip from a different set is still playing, the new hit is dropped rather than
        // cutting it off; a hit from the same set may restart playback.
        if (clips.Length == 0 || (audioSource.isPlaying && audioClips != clips)) {
            return;
        }

        audioClips = clips;

        AudioClip newClip = audioClips[Random.Range(0, audioClips.Length)];
        // Rerolls until the clip differs from the last one played, unless the set has only one
        // clip.
        while (newClip == audioSource.clip && audioClips.Length > 1) {
            newClip = audioClips[Random.Range(0, audioClips.Length)];
        }

        audioSource.clip = newClip;
        // Example: speed 10 and size 0.5 give volume 10 × 0.02 × 0.5 = 0.1.
        audioSource.volume = collision.relativeVelocity.magnitude * 0.02f * size;
        audioSource.Play();
    }
}
