// Stand-in for the Unity Analytics SDK (pre-5.1 UnityEngine.Cloud.Analytics): records the started project id.
namespace UnityEngine.Cloud.Analytics {
    public static class UnityAnalytics {
        public static string startedProjectId;
        public static void StartSDK(string projectId) { startedProjectId = projectId; }
    }
}
