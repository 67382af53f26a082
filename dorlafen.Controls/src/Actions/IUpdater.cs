using dorlafen.Controls.ListView;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Builds the columns and rows of a LightListView (see LightListView.OnFillList).
	/// </summary>
	public interface IUpdater
	{
		/// <summary>True when updater builds the same columns, so only the rows need refilling.</summary>
		bool Compare(IUpdater updater);
		void OnColumns(LightListView list);
		void OnFillList(LightListView list);
		void ClearList(LightListView list);
		void SaveColumnsSizes(LightListView list);
		void RestoreColumnsSizes(LightListView list);
	}
}
