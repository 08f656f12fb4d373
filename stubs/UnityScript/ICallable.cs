// Stand-in for the Boo runtime's ICallable interface, implemented by decompiled UnityScript closures (outside code, not rebuilt).
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}
