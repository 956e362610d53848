// Stand-in for the DOTween plug-in (written from its callers in src): how each kind of value moves
// from its start to its end at a ratio (ratios beyond 0..1 come from overshooting eases).
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal static class ValuePlugins
    {
        internal static float Float(float a, float b, float t, VectorOptions o)
        {
            float v = a + (b - a) * t;
            return o.snapping ? (float)Math.Round(v) : v;
        }

        internal static Vector2 Vector2(Vector2 a, Vector2 b, float t, VectorOptions o)
        {
            return new Vector2(Float(a.x, b.x, t, o), Float(a.y, b.y, t, o));
        }

        internal static Vector3 Vector3(Vector3 a, Vector3 b, float t, VectorOptions o)
        {
            return new Vector3(Float(a.x, b.x, t, o), Float(a.y, b.y, t, o), Float(a.z, b.z, t, o));
        }

        internal static Color Color(Color a, Color b, float t)
        {
            return UnityEngine.Color.LerpUnclamped(a, b, t);
        }

        // Rotation at ratio t from a start rotation, as the RotateMode says.
        internal static Quaternion Rotation(Quaternion startRotation, Vector3 startEuler, Vector3 end, RotateMode mode, float t)
        {
            switch (mode)
            {
                case RotateMode.FastBeyond360:
                    return Quaternion.Euler(UnityEngine.Vector3.LerpUnclamped(startEuler, end, t));
                case RotateMode.LocalAxisAdd:
                    return startRotation * Quaternion.Euler(end * t);
                default:
                    return Quaternion.SlerpUnclamped(startRotation, Quaternion.Euler(end), t);
            }
        }

        // A push towards the punch that swings back and dies out (0 at both ends). Backward swings
        // are scaled by the elasticity (0..1); vibrato is the number of swings.
        internal static Vector3 Punch(Vector3 punch, int vibrato, float elasticity, float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return UnityEngine.Vector3.zero;
            }
            int swings = Math.Max(1, vibrato);
            float wave = (float)Math.Sin(t * swings * Math.PI);
            if (wave < 0f)
            {
                wave *= Mathf.Clamp01(elasticity);
            }
            return punch * (wave * (1f - t));
        }

        // Random offsets within the strength, fading out, one new direction per vibrato step; the
        // randomness (0..180) spreads the directions, 0 alternates along one axis line.
        internal static Vector3[] ShakePoints(float strength, int vibrato, float duration, float randomness)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n + 1];
            float spread = Mathf.Clamp01(randomness / 180f);
            for (int i = 1; i < n; i++)
            {
                float sign = i % 2 == 0 ? -1f : 1f;
                Vector3 dir = new Vector3(
                    sign + spread * UnityEngine.Random.Range(-1f, 1f),
                    sign + spread * UnityEngine.Random.Range(-1f, 1f),
                    sign + spread * UnityEngine.Random.Range(-1f, 1f));
                points[i] = dir.normalized * (strength * (1f - (float)i / n));
            }
            return points;
        }

        internal static Vector3 Shake(Vector3[] points, float t)
        {
            int n = points.Length - 1;
            float p = Mathf.Clamp01(t) * n;
            int i = Math.Min((int)p, n - 1);
            return UnityEngine.Vector3.LerpUnclamped(points[i], points[i + 1], p - i);
        }

        // Moves from a to b, hopping numJumps times up to the jump power.
        internal static Vector3 Jump(Vector3 a, Vector3 b, float jumpPower, int numJumps, float t, VectorOptions o)
        {
            Vector3 p = Vector3(a, b, t, o);
            p.y += jumpPower * Math.Abs((float)Math.Sin(Mathf.Clamp01(t) * Math.Max(1, numJumps) * Math.PI));
            return p;
        }
    }
}
