/*
 * Shows details for one damage results row by binding a DetailedDamageInfoWindowViewModel built
 * from that row. Construction is logged, and any failure is logged and then rethrown to the
 * caller.
 */
using System.Windows;
using System.Windows.Controls;
using SesamWindModel;
using log4net;
using Logger;
using SesamWindGUI.ViewModel;

namespace SesamWindGUI.View
{
    public partial class DetailedDamageInfoWindow : Window
    {
        private readonly DetailedDamageInfoWindowViewModel _viewModel;
        private static readonly ILog Log = LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The _viewModel field is not assigned on this path.
        /// </summary>
        public DetailedDamageInfoWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        public DetailedDamageInfoWindow(DamageResultsTableRow row)
        {
            Log.InfoFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                InitializeComponent();
                _viewModel = new DetailedDamageInfoWindowViewModel(row);
                DataContext = _viewModel;
            }
            catch (System.Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
                // A bare throw keeps the original stack trace, so the caller sees the real failure
                // after it has been logged.
                throw;
            }
        }
    }
}
