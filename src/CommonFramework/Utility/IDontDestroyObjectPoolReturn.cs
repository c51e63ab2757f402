namespace CommonFramework
{
    /// <summary>
    /// Object Pool 반환시 제거하지 않는 컴포넌트 표시
    /// </summary>
    public interface IDontDestroyObjectPoolReturn
    {
    }
}
