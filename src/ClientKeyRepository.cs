/*
 * Keeps key codes in a SQLite file. The table is created on open, adding a code already present
 * replaces its row, and deleting goes by code.
 */
using SQLite;
using kz.dalvovik.dalvovik.Models;

namespace kz.dalvovik.dalvovik;

public class ClientKeyRepository
{
	readonly SQLiteConnection connection;

	public ClientKeyRepository(string dbPath)
	{
		connection = new SQLiteConnection(dbPath);
		connection.CreateTable<ClientKey>();
	}

	public List<ClientKey> List() => connection.Table<ClientKey>().ToList();

	public void Add(ClientKey key) => connection.InsertOrReplace(key);

	public void Delete(ClientKey key) => connection.Delete(key);
}
