/*
 * Page for entering a key code. A blank code raises an alert and saves nothing; otherwise the code
 * is saved, subscribed to its two balance topics, and the page pops back.
 */
using Plugin.Firebase.CloudMessaging;
using kz.dalvovik.dalvovik.Models;

namespace kz.dalvovik.dalvovik;

public partial class AddKeyPage : ContentPage
{
	public AddKeyPage()
	{
		InitializeComponent();
	}

	async void OnAddClicked(object sender, EventArgs e)
	{
		string code = CodeEntry.Text;
		if (string.IsNullOrWhiteSpace(code))
		{
			await DisplayAlert("Ошибка", "Введите код ключа", "OK");
			return;
		}

		App.ClientKeyRepo.Add(new ClientKey { AccountCode = code });
		await CrossFirebaseCloudMessaging.Current.SubscribeToTopicAsync($"low_balance_{code}");
		await CrossFirebaseCloudMessaging.Current.SubscribeToTopicAsync($"upload_balance_{code}");
		await Navigation.PopAsync();
	}
}
