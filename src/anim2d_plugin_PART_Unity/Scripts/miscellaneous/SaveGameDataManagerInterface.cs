/*
 * Base for save-game managers: subclasses raise DiskOperationStarted and DiskOperationEnded around
 * their disk work so subscribers can react. The static fields are shared by every manager.
 */
using System;

public abstract class SaveGameDataManagerInterface
{
	public delegate void OnGameSaved(bool saved_ok);

	public delegate void OnGameLoaded(bool loaded_ok);

	public static bool lastSlotWasSQLite;

	public static string lastSlotPathLoaded;

	public static string lastSlotDataLoaded;

	public event Action OnDiskOperationStarted;

	public event Action OnDiskOperationEnded;

	protected void DiskOperationStarted()
	{
		if (OnDiskOperationStarted != null)
		{
			OnDiskOperationStarted();
		}
	}

	protected void DiskOperationEnded()
	{
		if (OnDiskOperationEnded != null)
		{
			OnDiskOperationEnded();
		}
	}
}
