// Stand-in for the spline-following asset: a spline is a line through points, and the follower
// moves its transform along it by length. Not the asset's code; written from the game's calls.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    public class Spline
    {
        public Vector3[] points;

        internal float length
        {
            get
            {
                float sum = 0f;
                for (int i = 1; i < points.Length; i++)
                    sum += Vector3.Distance(points[i - 1], points[i]);
                return sum;
            }
        }

        // The point at a share of the length, and the direction of the line there.
        internal Vector3 Evaluate(double percent, out Vector3 direction)
        {
            float left = (float)percent * length;
            for (int i = 1; ; i++)
            {
                Vector3 segment = points[i] - points[i - 1];
                direction = segment.normalized;
                if (left <= segment.magnitude || i == points.Length - 1)
                    return points[i - 1] + direction * Math.Min(left, segment.magnitude);
                left -= segment.magnitude;
            }
        }
    }

    public class MotionModule
    {
        public Vector2 offset;
        public bool applyRotationY = true;
    }

    public class SplineFollower : MonoBehaviour
    {
        public Spline spline;
        public float followSpeed = 10f;
        public MotionModule motion = new MotionModule();
        double percent;

        void Update() => SetPercent(Math.Min(1.0, percent + followSpeed * Time.deltaTime / spline.length), true);

        // The offset's x is to the right of the line's direction d, and its y is up.
        Vector3 Offset(Vector3 d) => new Vector3(d.z, 0f, -d.x).normalized * motion.offset.x + Vector3.up * motion.offset.y;

        public Vector3 EvaluatePosition(double percent, bool withOffset)
        {
            Vector3 point = spline.Evaluate(percent, out Vector3 d);
            return withOffset ? point + Offset(d) : point;
        }

        public void SetPercent(double percent, bool place)
        {
            this.percent = percent;
            if (!place)
                return;
            Vector3 point = spline.Evaluate(percent, out Vector3 d);
            transform.position = point + Offset(d);
            if (motion.applyRotationY)
                transform.rotation = Quaternion.Euler(0f, MathF.Atan2(d.x, d.z) * 180f / MathF.PI, 0f);
        }

        public double GetPercent() => percent;
    }
}
