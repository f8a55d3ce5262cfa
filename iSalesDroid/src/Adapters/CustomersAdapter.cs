/*
 * Declares plain enumerations with no logic: customer info items, customer info task statuses, and
 * the sync item type, sync process type and sync process value sets.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

using iSalesDroid.Adapters;


namespace iSalesDroid.Adapters
{
	public enum CustomerInfoItems
	{
		Phone,Address,AccountingHistory,SalesHistory,Messages,Multimedia,Notes
	}
	public enum CustomerInfoTaskStatus
	{
		Normal,Required,Finished
	}
	public enum SyncItemType { Group, ProcessItem, ProcessButton, ServerUrl, RadioButton, Errors, Seperator }
	public enum SyncProcessType{None, Download, Upload}
	public enum SyncProcesses{ None,ServerUrl,StartProcess,Error}
}
