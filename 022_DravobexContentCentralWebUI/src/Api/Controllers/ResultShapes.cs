namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Reply bodies that two controllers name by these short types: a message, a self-cycle check and a
    /// success flag, serialized like the anonymous <c>new { message = ... }</c> replies of the other actions.
    /// </summary>
    internal sealed class bx<T>
    {
        public bx(T message) { Message = message; }
        public T Message { get; }
    }

    internal sealed class il<T1, T2, T3>
    {
        public il(T1 cycleFound, T2 cycleActionName, T3 cycleDocTypeName)
        {
            CycleFound = cycleFound;
            CycleActionName = cycleActionName;
            CycleDocTypeName = cycleDocTypeName;
        }
        public T1 CycleFound { get; }
        public T2 CycleActionName { get; }
        public T3 CycleDocTypeName { get; }
    }

    internal sealed class cm<T>
    {
        public cm(T success) { Success = success; }
        public T Success { get; }
    }
}
