/// <summary>
/// Value record of one vault entry: category, texture name, two subtype numbers and a count. Equals
/// compares all five fields, and Set copies all five from another entry into this one.
/// </summary>
public struct VaultItem
{
	public eItemCategory Item;
	public string Texture;
	public int Subtype;
	public int Subtype2;
	public int Count;

	public VaultItem(eItemCategory i, string t, int s, int s2, int c)
	{
		Item = i;
		Texture = t;
		Subtype = s;
		Subtype2 = s2;
		Count = c;
	}

	public void Set(VaultItem item)
	{
		Item = item.Item;
		Texture = item.Texture;
		Subtype = item.Subtype;
		Subtype2 = item.Subtype2;
		Count = item.Count;
	}

	public bool Equals(VaultItem item)
	{
		return Item == item.Item
			&& Texture == item.Texture
			&& Subtype == item.Subtype
			&& Subtype2 == item.Subtype2
			&& Count == item.Count;
	}
}
