using System.Collections;

namespace CommonFramework
{
    public enum E_UI_GROUP
    {
        NONE = -1,

        CONTENTS,
        SUB,
        POPUP,
        MAX,
    }

    public delegate IEnumerator FuncUIManagerInit();
    public delegate void FuncUIManagerClear();
    
    public enum E_PATH_FOLLOW_TYPE
    {
        ONCE,
        LOOP,
        PINGPONG
    }
}
