/*
 * Game contract that covers saving, server upload with a callback, and setting the owner.
 */
using System;

namespace GarvaRio {
	public interface IGame {
		bool HasSaved {get; set;}
		bool Save();
		IGame SetOwner(User _owner, bool shouldSave);
		void SaveToServer(System.Action<bool, string> callback);
	}
}
