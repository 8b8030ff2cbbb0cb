/*
 * Triangulates a simple polygon by ear clipping. The constructor copies the points. Triangulate
 * puts vertex indices in counter-clockwise order using the signed area. It then cuts off convex
 * corners, called ears, that have no other vertex inside, and returns triples of indices into the
 * original points. Fewer than three points give an empty array. If no ear is found within
 * 2*remaining tries, the triangles found so far are returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class Triangulator {

    /// <summary>
    /// Set as a side effect of Triangulate. Positive means the points were counter-clockwise in
    /// y-up axes.
    /// </summary>
    public float area;
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator (Vector2[] points) {
        m_points = new List<Vector2>(points);
    }

    public int[] Triangulate () {
        List<int> indices = new List<int>();

        int pointCount = m_points.Count;
        if (pointCount < 3) {
            return indices.ToArray();
        }

        int[] order = new int[pointCount];
        area = Area();
        // Clockwise input is walked in reverse so the ring is always counter-clockwise, which is
        // what Snip's convexity test assumes.
        if (area > 0) {
            for (int i = 0; i < pointCount; i++) {
                order[i] = i;
            }
        } else {
            for (int i = 0; i < pointCount; i++) {
                order[i] = pointCount - 1 - i;
            }
        }

        int remaining = pointCount;
        // The attempt budget resets after each ear. Running out means no ear is left, as with a
        // degenerate or self-crossing outline.
        int attempts = 2 * remaining;
        int current = remaining - 1;
        while (remaining > 2) {
            if (attempts-- <= 0) {
                return indices.ToArray();
            }

            // previous, current and next wrap around the ring of remaining vertices.
            int previous = current;
            if (remaining <= previous) {
                previous = 0;
            }
            current = previous + 1;
            if (remaining <= current) {
                current = 0;
            }
            int next = current + 1;
            if (remaining <= next) {
                next = 0;
            }

            if (Snip(previous, current, next, remaining, order)) {
                indices.Add(order[previous]);
                indices.Add(order[current]);
                indices.Add(order[next]);

                // Removes current from the ring by shifting the later entries one place left.
                for (int target = current, source = current + 1; source < remaining; target++, source++) {
                    order[target] = order[source];
                }
                remaining--;
                attempts = 2 * remaining;
            }
        }

        // Reversing the list also flips each triangle's vertex order, so counter-clockwise ears
        // come out clockwise.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area () {
        int count = m_points.Count;
        float sum = 0f;
        // Shoelace formula. For the unit square (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, 1 and
        // 1, so sum is 2 and the area is 1.
        for (int previous = count - 1, current = 0; current < count; previous = current++) {
            Vector2 p = m_points[previous];
            Vector2 q = m_points[current];
            sum += p.x * q.y - q.x * p.y;
        }
        return sum * 0.5f;
    }

    private bool Snip (int u, int v, int w, int n, int[] V) {
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // The cross product of AB and AC must be positive, so collinear and reflex corners are not
        // ears.
        if (Mathf.Epsilon > (B.x - A.x) * (C.y - A.y) - (B.y - A.y) * (C.x - A.x)) {
            return false;
        }
        for (int p = 0; p < n; p++) {
            if (p == u || p == v || p == w) {
                continue;
            }
            // Any other remaining vertex inside the triangle or on its edge rejects the ear.
            if (InsideTriangle(A, B, C, m_points[V[p]])) {
                return false;
            }
        }
        return true;
    }

    private bool InsideTriangle (Vector2 A, Vector2 B, Vector2 C, Vector2 P) {
        float ax = C.x - B.x;
        float ay = C.y - B.y;
        float bx = A.x - C.x;
        float by = A.y - C.y;
        float cx = B.x - A.x;
        float cy = B.y - A.y;
        float apx = P.x - A.x;
        float apy = P.y - A.y;
        float bpx = P.x - B.x;
        float bpy = P.y - B.y;
        float cpx = P.x - C.x;
        float cpy = P.y - C.y;

        float aCrossBp = ax * bpy - ay * bpx;
        float cCrossAp = cx * apy - cy * apx;
        float bCrossCp = bx * cpy - by * cpx;

        // Using >= counts points that lie on an edge as inside.
        return aCrossBp >= 0f && bCrossCp >= 0f && cCrossAp >= 0f;
    }
}
