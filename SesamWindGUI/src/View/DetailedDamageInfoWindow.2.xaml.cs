/*
 * Window showing detailed damage information for one results-table row. The row constructor builds
 * a view model from the row and binds it. Any failure there is logged with the method name and
 * then rethrown, so the caller still receives the exception.
 */
using System;
using System.Reflection;
using System.Windows;
using log4net;
using SesamWindGUI.ViewModel;
using SesamWindModel;

namespace SesamWindGUI.View
{
	/// <summary>
	/// Interaction logic for DetailedDamageInfoWindow.xaml
	/// </summary>
	public partial class DetailedDamageInfoWindow 
	{
	    private static readonly ILog Log = Logger.LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly DetailedDamageInfoWindowViewModel _viewModel;

		#region Constructors.

		public DetailedDamageInfoWindow()
		{
			InitializeComponent();
			DataContext = _viewModel;
		}

		public DetailedDamageInfoWindow(DamageResultsTableRow row)
		{
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
			try
			{
			    InitializeComponent();
			    _viewModel = new DetailedDamageInfoWindowViewModel(row);
			    DataContext = _viewModel;
			}
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                // A bare throw keeps the original stack trace.
                throw;
            }
		}

		#endregion

	}
}
