using System;

namespace Nortavex.ObjectModel
{
	/// <summary>
	/// The unique id of an item, kept apart from plain numbers so a message can hand it to the
	/// translator's ResolveId.
	/// </summary>
	[Serializable]
	public class ItemUniqueId
	{
		public ItemUniqueId(long id)
		{
			Id = id;
		}

		public long Id { get; private set; }

		public override string ToString()
		{
			return Id.ToString();
		}
	}
}
