// Stand-in for Unity's resource manager: the handle of a load that has ended.
namespace UnityEngine.ResourceManagement.AsyncOperations;

using System;

public enum AsyncOperationStatus { None, Succeeded, Failed }

public struct AsyncOperationHandle<T>
{
    internal AsyncOperationHandle(T result, Exception error) { IsDone = true; Result = result; OperationException = error; }
    public bool IsDone { get; }
    public T Result { get; }
    public Exception OperationException { get; }
    public AsyncOperationStatus Status => OperationException == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
    public bool IsValid() => IsDone;
}
