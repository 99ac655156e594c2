/*
 * Shows stored client keys in a swipeable carousel with balances fetched from the server, and lets
 * the user add, delete and step between keys. Each time the page appears it checks Firebase
 * messaging, requests a token, then rebuilds the list through GetKeys. Any change to the
 * collection is followed by SetFirstAndLastKeys, so only the end items carry the flags.
 */
using System.Collections.ObjectModel;
using Plugin.Firebase.CloudMessaging;
using kz.dalvovik.dalvovik.Models;

namespace kz.dalvovik.dalvovik;

public partial class MainPage : ContentPage
{
	public ObservableCollection<ClientKey> ClientKeys
	{
		get => clientKeys;
	}
	ObservableCollection<ClientKey> clientKeys = new ObservableCollection<ClientKey>();

	public MainPage()
	{
		InitializeComponent();
	}
    public async Task GetKeys()
    {
		// Clearing first makes each call a rebuild from the repository instead of appending
		// duplicates.
		ClientKeys.Clear();

        try
        {
			List<ClientKey> keys = App.ClientKeyRepo.List();

            foreach (ClientKey key in keys)
            {
				HttpResponseMessage answer = App.HttpClient.GetAsync("m/get-balance?code=" + key.AccountCode).Result;
				string content = await answer.Content.ReadAsStringAsync();
                // A key whose request fails or returns non-integer text is left out of the
                // carousel, and the response body is shown as the error.
                if (answer.IsSuccessStatusCode && int.TryParse(content, out int result))
                {
					key.Balance = result;
					ClientKeys.Add(key);
				}
                else
                {
					await Shell.Current.DisplayAlert("Ошибка", content, "OK");
				}
            }
			
			// An empty ClientKey is appended after the stored keys as the final carousel item.
			ClientKeys.Add(new ClientKey());
			SetFirstAndLastKeys();
		}
        catch (Exception ex)
        {
			await Shell.Current.DisplayAlert("Ошибка", ex.InnerException?.Message ?? ex.Message, "OK");
        }


		lvKeys.ItemsSource = ClientKeys;
	}
	void SetFirstAndLastKeys()
	{
		foreach(ClientKey key in ClientKeys)
		{
            key.IsFirst = false;
            key.IsLast = false;
        }
		ClientKeys.FirstOrDefault().IsFirst = true;
		ClientKeys.LastOrDefault().IsLast = true;
	}

	protected async override void OnAppearing()
	{
		await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
		await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
		await GetKeys();
		// After a rebuild the carousel returns to the first item.
		lvKeys.Position = 0;
		base.OnAppearing();
	}
	async void OnAddKeyClicked(object sender, EventArgs e)
	{
		await Navigation.PushAsync(new AddKeyPage());
	}

	async void OnDeleteKeyClicked(object sender, EventArgs e)
	{
        try
        {
			// The carousel position indexes ClientKeys directly, since that collection is its
			// ItemsSource.
			ClientKey key = ClientKeys[lvKeys.Position];
			if (await DisplayAlert("Удаление ключа", $"Перестать отслеживать баланс ключа {key.AccountCode}?", "Да", "Нет"))
			{
				App.ClientKeyRepo.Delete(key);
                ClientKeys.RemoveAt(lvKeys.Position);
				SetFirstAndLastKeys();

				// For account code 123 these are low_balance_123 and upload_balance_123.
				await CrossFirebaseCloudMessaging.Current.UnsubscribeFromTopicAsync($"low_balance_{key.AccountCode}");
				await CrossFirebaseCloudMessaging.Current.UnsubscribeFromTopicAsync($"upload_balance_{key.AccountCode}");
			}
		}
        catch (Exception ex)
        {
			await Shell.Current.DisplayAlert("Ошибка", ex.InnerException?.Message ?? ex.Message, "OK");
        }
	}
    private void LeftSwipe_Clicked(object sender, EventArgs e)
    {
        if (lvKeys.Position > 0)
        {
			lvKeys.ScrollTo(lvKeys.Position-1, -1, ScrollToPosition.Start, true);
		}
    }

    private void RightSwipe_Clicked(object sender, EventArgs e)
    {
		// With 3 items, stepping right is possible only from positions 0 and 1.
		if (lvKeys.Position < (ClientKeys.Count - 1))
		{
			lvKeys.ScrollTo(lvKeys.Position + 1, -1, ScrollToPosition.Start, true);
		}
	}
}
