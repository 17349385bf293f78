// Stand-in for the UniTask package (not served here): UIManager imports its namespace and calls nothing from it.
namespace Cysharp.Threading.Tasks
{
    public struct UniTask { }
}
