/*
 * Spawns one star particle on the border of a rectangle and throws it outward under gravity while
 * it shrinks away. Init picks the start point from index/amount along the rectangle's perimeter,
 * aims the motion away from the centre and starts Count_CR. Update then moves the particle each
 * frame and turns its tail along the motion.
 */
using UnityEngine;
using System.Collections;
using DigIt;

public class StarParticle : MonoBehaviour {

    public Vector3 pos;
    public Vector3 move;

    public Vector3 tailScale;

    public RectTransform rectTRN;
    public Transform star;
    public Transform tail;

    float scale;
    float speed;

    public bool onlyUp;

    public void Init (RectTransform rectTransform, int index, int amount, float scale, float maxSpeed) {
        this.scale = scale;
        
        this.pos = rectTransform.position;
        // Fraction of the way round the perimeter, walked clockwise from the top-left corner: top
        // edge, then right, bottom and left edges.
        float perimeterPos = 1f*index / amount;
        
        float perimeter = (rectTransform.rect.height + rectTransform.rect.width) * 2;
        // h1 and h2 are the shares of the perimeter taken by one horizontal and one vertical edge.
        // Example: a 200 × 100 rect gives a perimeter of 600, h1 = 1/3 and h2 = 1/6, so a fraction
        // of 0.4 falls on the right edge, 0.4 of the way down.
        float h1 = rectTransform.rect.width * 1f / perimeter;
        float h2 = rectTransform.rect.height * 1f / perimeter;

        // Jitter can push jitteredPos past 1; the last branch then extrapolates slightly beyond
        // the left edge.
        float jitteredPos = perimeterPos + Random.value * 0.1f;

        if (jitteredPos <= h1) {
            // Corners are offset from the centre by half the width and half the height, each
            // multiplied by scale.
            Vector3 pos1 = rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale;
            Vector3 pos2 = (rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale) + Vector3.up * 0.5f * rectTransform.rect.height * scale;
            
            this.pos = GetPos(pos1, pos2, 0, h1, jitteredPos);
        }
        else if (jitteredPos <= h1 + h2) {
            Vector3 pos1 = rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * 0.5f * rectTransform.rect.height * scale;
            Vector3 pos2 = (rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale) + Vector3.up * -0.5f * rectTransform.rect.height * scale;
            
            this.pos = GetPos(pos1, pos2, h1, h1 + h2, jitteredPos);
        }
        else if (jitteredPos <= h1 + h2 + h1) {
            Vector3 pos1 = rectTransform.position + Vector3.right * 0.5f * rectTransform.rect.width * scale + Vector3.up * -0.5f * rectTransform.rect.height * scale;
            Vector3 pos2 = (rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale) + Vector3.up * -0.5f * rectTransform.rect.height * scale;
            
            this.pos = GetPos(pos1, pos2, h1 + h2, h1 + h2 + h1, jitteredPos);
        }
        else {
            Vector3 pos1 = rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale + (Vector3.up * -0.5f * rectTransform.rect.height * scale);
            Vector3 pos2 = (rectTransform.position + Vector3.right * -0.5f * rectTransform.rect.width * scale) + Vector3.up * 0.5f * rectTransform.rect.height * scale;

            this.pos = GetPos(pos1, pos2, h1 + h2 + h1, 1, jitteredPos);
        }
        

        // The direction runs from the rect's centre out through the start point.
        move = this.pos - rectTransform.position;
        move *= Random.Range(0.5f, 1f);

        float screenRatio = rectTransform.rect.width * 1f / rectTransform.rect.height;
        if (screenRatio > 0) {
            // Dividing x by the width-to-height ratio flattens sideways motion on wide rects; a
            // ratio of 2 halves it.
            move.x /= screenRatio;
        } else {
            move.y /= screenRatio;
        }
        if (onlyUp) {
            // onlyUp turns any downward launch upward.
            move.y = Mathf.Abs(move.y);
        }

        speed = Random.Range(maxSpeed * 0.25f, maxSpeed);
        // The final speed is speed × 300 units per second before scale; a speed of 0.5 gives 150.
        move = move.normalized * speed * 300;

        if (tail != null) {
            tailScale = tail.localScale;
        }
        star.localScale = Vector3.one * Random.Range(0.5f, 1.5f);

        StartCoroutine("Count_CR");
    }

    void Update () {
        // A constant downward pull of 400 units per second squared, counted in unscaled time.
        move += Vector3.down * 400 * Time.unscaledDeltaTime;
        pos += move * scale * Time.unscaledDeltaTime;
        rectTRN.position = pos;

        if (tail != null) {
            // Tail length follows speed: at 150 units per second its y scale is 1.
            tailScale.y = move.magnitude / 150f;
            tail.localScale = tailScale;
            tail.eulerAngles = Vector3.forward * RSMath.GetAngle(move.x, -move.y);
        }
    }

    Vector3 GetPos (Vector3 pos1, Vector3 pos2, float p1, float p2, float p) {
        // Maps p from the range p1..p2 linearly onto the segment from pos1 to pos2.
        float diffP = (p - p1) / (p2 - p1);
        Vector3 dif = pos2 - pos1;

        return pos1 + dif * diffP;
    }

    IEnumerator Count_CR () {
        // Faster particles take longer to shrink: a speed of 0.5 shrinks over 1.5 s, in scaled
        // time.
        float duration = 3 * speed;
        float elapsedTime = 0;
        float startSize = 1;
        float endSize = 0.001f;

        while (elapsedTime < duration) {
            float size = RSLerp.EaseInOutCubic(startSize, endSize, elapsedTime, duration);
            transform.localScale = Vector3.one * size;

            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
