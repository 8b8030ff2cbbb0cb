/// <summary>
/// Easing between start and end; elapsed runs from 0 to duration.
/// </summary>
public static class RSLerp {

    public static float EaseInCubic (float start, float end, float elapsed, float duration) {
        // Starts slowly: halfway gives 0.125 of the way. Nothing here clamps elapsed, so times
        // past duration go beyond end.
        float t = elapsed / duration;
        return start + (end - start) * t * t * t;
    }

    public static float EaseOutQuad (float start, float end, float elapsed, float duration) {
        float t = elapsed / duration;
        // Starts fast: halfway gives 0.75 of the way.
        return start + (end - start) * t * (2 - t);
    }

    public static float EaseInOut (float start, float end, float elapsed, float duration) {
        float t = elapsed / duration;
        // The first half is 2t², the second half mirrors it, and halfway gives exactly 0.5.
        return start + (end - start) * (t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t);
    }

    public static float EaseOutCubic (float start, float end, float elapsed, float duration) {
        // t runs from -1 up to 0, so the curve starts fast and flattens: halfway, t is -0.5 and
        // gives 0.875 of the way.
        float t = elapsed / duration - 1;
        return start + (end - start) * (t * t * t + 1);
    }

    public static float EaseInOutCubic (float start, float end, float elapsed, float duration) {
        float t = elapsed / duration;
        // A quarter of the way in gives 0.0625, halfway 0.5, and the second half mirrors the
        // first.
        return start + (end - start) * (t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1);
    }
}
