/*
 * Makes UnityWebRequestAsyncOperation usable with await. GetAwaiter hooks the operation's
 * completed event to an awaiter, which stores the UnityWebRequest and resumes the waiting code.
 */
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace ObdaTro.FormSubmissionApi.SubmissionApi
{
    public static class UnityWebRequestAsyncOperationExtension
    {
        public static SimpleCoroutineAwaiter<UnityWebRequest> GetAwaiter(this UnityWebRequestAsyncOperation asyncOp)
        {
            var awaiter = new SimpleCoroutineAwaiter<UnityWebRequest>();
            asyncOp.completed += _ => awaiter.Complete(asyncOp.webRequest);
            return awaiter;
        }

        public class SimpleCoroutineAwaiter<T> : INotifyCompletion
        {
            private System.Action continuation;
            private bool isCompleted;
            private T result;

            public bool IsCompleted => isCompleted;

            public T GetResult()
            {
                return result;
            }

            /// <summary>
            /// The result and flag are set before the continuation runs, so GetResult returns the
            /// request when the awaiting code resumes.
            /// </summary>
            public void Complete(T result)
            {
                this.result = result;
                isCompleted = true;
                continuation?.Invoke();
            }

            /// <summary>
            /// If the operation has already finished, the continuation runs at once rather than
            /// waiting for an event that has passed.
            /// </summary>
            public void OnCompleted(System.Action continuation)
            {
                this.continuation = continuation;

                if (isCompleted)
                    continuation();
            }
        }
    }
}
