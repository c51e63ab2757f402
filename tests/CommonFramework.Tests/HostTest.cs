using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonFramework.Tests
{
    /// <summary>
    /// The stand-in's state is static: each test starts from a reset host, with the error log captured
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        private readonly TextWriter m_standardError = Console.Error;
        protected readonly StringWriter m_errors = new StringWriter();

        protected HostTest()
        {
            Host.Reset();
            Console.SetError(m_errors);
        }

        public void Dispose()
        {
            Console.SetError(m_standardError);
        }

        /// <summary> Active in its hierarchy </summary>
        protected static bool IsActive(GameObject obj)
        {
            return obj.GetComponentsInChildren<Transform>(false).Length > 0;
        }

        protected static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; ++i)
            {
                Host.RunFrame(deltaTime);
            }
        }
    }
}
