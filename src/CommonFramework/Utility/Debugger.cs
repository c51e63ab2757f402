using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// 로그 출력. 인자가 있을 때만 format 한다 (이미 만든 메시지의 CSV 데이터에 중괄호가 있을 수 있음)
    /// </summary>
    public static class Debugger
    {
        public static void Log(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        static string Format(string format, object[] args)
        {
            return args.Length > 0 ? string.Format(format, args) : format;
        }
    }
}
