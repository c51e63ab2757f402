using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace CommonFramework.Tests
{
    public class PathTests : HostTest
    {
        private static readonly Vector3 A = new Vector3(0f, 0f, 0f);
        private static readonly Vector3 B = new Vector3(2f, 0f, 0f);
        private static readonly Vector3 C = new Vector3(2f, 4f, 0f);

        private int m_finishCount;

        private static PathDefinition NewPath(E_PATH_FOLLOW_TYPE followType, params Vector3[] points)
        {
            var path = new GameObject("Path");
            foreach (Vector3 point in points)
            {
                var child = new GameObject("Point");
                child.transform.SetParent(path.transform);
                child.transform.localPosition = point;
            }
            PathDefinition pathDefinition = path.AddComponent<PathDefinition>();
            Host.SetField(pathDefinition, "m_pathFollowType", followType);
            return pathDefinition;
        }

        private FollowPath NewFollower(E_PATH_FOLLOW_TYPE followType, int maxFollowCount = 0)
        {
            FollowPath follower = new GameObject("Follower").AddComponent<FollowPath>();
            follower.isAutoPlay = true;
            follower.FinishFollowPathEvents = () => m_finishCount++;
            Host.SetField(follower, "m_pathDefinition", NewPath(followType, A, B, C));
            Host.SetField(follower, "m_maxFollowCountWhenLoopOrPingpong", maxFollowCount);
            return follower;
        }

        /// <summary> Positions after each one-second frame </summary>
        private static List<Vector3> Follow(FollowPath follower, int frames)
        {
            var positions = new List<Vector3>();
            for (int i = 0; i < frames; ++i)
            {
                Host.RunFrame(1f);
                positions.Add(follower.transform.position);
            }
            return positions;
        }

        [Fact]
        public void Once_MovesAlongThePointsAndStopsWhenItsTimeIsUp()
        {
            FollowPath follower = NewFollower(E_PATH_FOLLOW_TYPE.ONCE);

            Assert.Equal(new[] { B, B, B }, Follow(follower, 3));
            Assert.Equal(1, m_finishCount);
        }

        [Fact]
        public void LoopAndPingpong_ComeBackUntilTheMaxFollowCount()
        {
            Assert.Equal(new[] { B, C, A, B, C, A }, Follow(NewFollower(E_PATH_FOLLOW_TYPE.LOOP), 6));
            Assert.Equal(2, m_finishCount);
            Assert.Equal(new[] { B, C, B, A, B }, Follow(NewFollower(E_PATH_FOLLOW_TYPE.PINGPONG), 5));
            Assert.Equal(new[] { B, C, C, C }, Follow(NewFollower(E_PATH_FOLLOW_TYPE.LOOP, 1), 4));
        }

        [Fact]
        public void PauseResumeSpeedAndPathSwitch_ChangeTheFollowing()
        {
            FollowPath follower = NewFollower(E_PATH_FOLLOW_TYPE.LOOP);
            PathDefinition other = NewPath(E_PATH_FOLLOW_TYPE.LOOP, C, A);
            Follow(follower, 1);

            follower.Pause();
            Assert.Equal(new[] { B }, Follow(follower, 1));
            follower.Resume();
            follower.SetMoveSpeed(-1f);
            Assert.Equal(new[] { B }, Follow(follower, 1));
            follower.SetMoveSpeed(0.5f);
            Assert.Equal(new[] { Vector3.Lerp(B, C, 0.5f) }, Follow(follower, 1));

            follower.SetPathDefinition(other);
            Assert.Same(other, follower.PathDefinition);
            Assert.Equal(new[] { C }, Follow(follower, 1));
        }
    }
}
