// Stand-in for Plugin.Firebase's cloud messaging, which is not served here: it talks to no push
// service, keeps the subscribed topics in memory and prints each change.
namespace Plugin.Firebase.CloudMessaging;

public static class CrossFirebaseCloudMessaging
{
	public static FirebaseCloudMessaging Current { get; } = new FirebaseCloudMessaging();
}

public class FirebaseCloudMessaging
{
	readonly string token = Guid.NewGuid().ToString("N");

	public HashSet<string> Topics { get; } = new HashSet<string>();

	public Task CheckIfValidAsync() => Task.CompletedTask;

	public Task<string> GetTokenAsync() => Task.FromResult(token);

	public Task SubscribeToTopicAsync(string topic)
	{
		Topics.Add(topic);
		Console.WriteLine($"push: subscribed to {topic}");
		return Task.CompletedTask;
	}

	public Task UnsubscribeFromTopicAsync(string topic)
	{
		Topics.Remove(topic);
		Console.WriteLine($"push: unsubscribed from {topic}");
		return Task.CompletedTask;
	}
}
