// Stand-in of the host (Rhino), not the host: a point pick that no user answers; a hook answers for them.
using System;
using Rhino.Geometry;

namespace Rhino.Input.Custom
{
    public class GetPoint
    {
        // HOST PART: answers the pick for the user: the picked point, or null to cancel. With no hook
        // set, the pick is cancelled.
        public static Func<Point3d?> Answer;

        private Point3d point;

        public void SetCommandPrompt(string prompt)
        {
        }

        public void AcceptNothing(bool enable)
        {
        }

        public GetResult Get()
        {
            var picked = Answer?.Invoke();
            if (picked == null) return GetResult.Cancel;
            point = picked.Value;
            return GetResult.Point;
        }

        public Point3d Point()
        {
            return point;
        }
    }
}
