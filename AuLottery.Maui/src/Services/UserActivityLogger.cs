/*
 * Buffers user activities in a thread-safe in-memory queue and hands them to
 * DataService.InsertUserActivityAsync in batches of at most 100. Nothing is sent until a flush
 * runs.
 */
using System.Collections.Concurrent;
using AULottery.NET8.Common.Models.ActivityModel;

namespace AuLottery.Maui.Services
{
    public static class UserActivityLogger
    {
        private static readonly ConcurrentQueue<UserActivity> _activities = new ConcurrentQueue<UserActivity>();

        public static void LogActivity(UserActivity activity)
        {
            // Empty detail text is normalised to null before queueing.
            if (String.IsNullOrEmpty(activity.ActivityDetail))
            {
                activity.ActivityDetail = null;
            }
            _activities.Enqueue(activity);
        }

        //This flush the activities to the database
        public static async Task FlushActivitiesAsync(Boolean forceFlush = false)
        {
            List<UserActivity> activitiesToWrite = new List<UserActivity>();

            // Drains the queue until it is empty, writing whenever 100 items gather, so 250 queued
            // items produce writes of 100, 100 and then 50. With forceFlush, the last partial
            // batch is written inside the loop and the loop stops.
            while (_activities.TryDequeue(out UserActivity? activity))
            {
                activitiesToWrite.Add(activity);

                if (activitiesToWrite.Count >= 100 || (forceFlush && _activities.IsEmpty))
                {
                    await WriteActivitiesToDatabaseAsync(activitiesToWrite);
                    activitiesToWrite.Clear();

                    if (forceFlush && _activities.IsEmpty)
                    {
                        break;
                    }
                }
            }

            // Sends the remainder left when the loop ends on an empty queue without forceFlush.
            if (activitiesToWrite.Count > 0)
            {
                await WriteActivitiesToDatabaseAsync(activitiesToWrite);
            }
        }

        public static async Task ForceFlushActivitiesAsync()
        {
            await FlushActivitiesAsync(true);
        }

        private static async Task WriteActivitiesToDatabaseAsync(List<UserActivity> activities)
        {
            await DataService.InsertUserActivityAsync(activities);
        }
    }
}
