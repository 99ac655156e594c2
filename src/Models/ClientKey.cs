/*
 * A saved key: only AccountCode is stored, as primary key. The balance and the first and last
 * flags live in memory, and only the flags raise change events for bindings.
 */
using System.ComponentModel;
using SQLite;

namespace kz.dalvovik.dalvovik.Models;

public class ClientKey : INotifyPropertyChanged
{
	[PrimaryKey]
	public string AccountCode { get; set; }

	[Ignore]
	public int? Balance { get; set; }

	[Ignore]
	public bool IsFirst
	{
		get => isFirst;
		set { isFirst = value; OnPropertyChanged(nameof(IsFirst)); }
	}
	bool isFirst;

	[Ignore]
	public bool IsLast
	{
		get => isLast;
		set { isLast = value; OnPropertyChanged(nameof(IsLast)); }
	}
	bool isLast;

	public event PropertyChangedEventHandler PropertyChanged;

	void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
