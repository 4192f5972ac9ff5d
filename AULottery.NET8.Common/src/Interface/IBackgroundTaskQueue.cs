/*
 * Contract for queuing cancellable asynchronous work items and awaiting the next one to run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AULottery.NET8.Common.Interface
{
    public interface IBackgroundTaskQueue
    {
        void QueueBackgroundWorkItem(Func<CancellationToken, Task> workItem);
        Task<Func<CancellationToken, Task>> DequeueAsync(CancellationToken cancellationToken);
    }
}
