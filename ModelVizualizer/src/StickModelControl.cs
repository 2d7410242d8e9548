/*
 * Shows a vertical stick model of a structure, turning heights given in model units into a 0 to
 * 100 scale for the view. Each public setter first stores the raw model value, if that property
 * keeps one. It then scales the value with GetZeroToHundretCoords against the current Min and Max,
 * which come from the raw StructureMin, StructureMax and Mudline fields. The scaled number goes
 * into the dependency property and PropertyChanged is raised. Getters return the scaled value, not
 * the model value, and each value is scaled only once, so depth and interface point scale against
 * whatever bounds were set before them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ModelVizualizer
{
    /// <summary>
    /// Interaction logic for StickModel.xaml
    /// </summary>
    public partial class StickModelControl : UserControl
    {
        public StickModelControl()
        {
            // The content root gets this control as its DataContext so the bindings inside the
            // XAML read the scaled properties declared here.
            this.InitializeComponent();
            ((FrameworkElement)this.Content).DataContext = this;
        }

        #region StructureMin
        public static readonly DependencyProperty StructureMinProperty =
            DependencyProperty.Register("StructureMin",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(0.00));

        /// <summary>
        /// Raw model-unit values that Min and Max are built from. Only the CLR setters update them;
        /// a binding or style that sets the dependency property directly goes through SetValue and
        /// leaves these fields at their defaults.
        /// </summary>
        private double modelStructureMin = 0.00;
        private double modelStructureMax = 100.00;
        private double modelMudline = 10.00;

        public double StructureMin
        {
            get { return (double)this.GetValue(StructureMinProperty); }
            set
            {
                // Stored before scaling so the new value already takes part in Min for this same
                // call.
                modelStructureMin = value;
                this.SetValueDp(StructureMinProperty, (double)GetZeroToHundretCoords((int)value, Min, Max));
            }
        }

        #endregion

        #region StructureMax
        public static readonly DependencyProperty StructureMaxProperty =
            DependencyProperty.Register("StructureMax",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(100.00));

        public double StructureMax
        {
            get { return (double)this.GetValue(StructureMaxProperty); }
            set
            {
                // Stored first so Max already reflects the new top when this value is scaled.
                modelStructureMax = value;
                this.SetValueDp(StructureMaxProperty, (double)GetZeroToHundretCoords((int)value, Min, Max));
            }
        }
        #endregion

        #region Min
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(100.00));
        
        public int Min
        {
            // This is the lower of the model-unit StructureMin and Mudline values, truncated to an
            // int. It is read every time a setter scales a height.
            get { return (int) Math.Min(modelStructureMin, modelMudline); }
        }
        #endregion

        #region Max
        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(100.00));

        public int Max
        {
            // This is the higher of the model-unit StructureMax and Mudline values, truncated to an
            // int.
            get { return (int)Math.Max(modelStructureMax, modelMudline); }
        }
        #endregion

        #region WiterDepth
        /// <summary>
        /// A plain field behind a CLR property, not a dependency property, so nothing bound to it
        /// is notified when it changes.
        /// </summary>
        private double WiterDepthProperty = 0;

        public double WiterDepth
        {
            get { return WiterDepthProperty; }
            set
            {
                // Stores one more than given, so setting 5 reads back as 6.
                WiterDepthProperty = value + 1;
            }
        }

        #endregion

        #region WaterDepthProperty
        public static readonly DependencyProperty WaterDepthProperty =
            DependencyProperty.Register("WaterDepth",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(50.00));

        public double WaterDepth
        {
            get { return (double)this.GetValue(WaterDepthProperty); }
            set 
            {
                // The depth is measured up from the seabed, so the model-unit Mudline value at this
                // moment is added before scaling. Setting Mudline later does not change the stored
                // depth.
                this.SetValueDp(WaterDepthProperty, (double)GetZeroToHundretCoords((int)value + (int)modelMudline, Min, Max)); 
            }
        }
        #endregion

        #region MudlineProperty
        public static readonly DependencyProperty MudlineProperty =
            DependencyProperty.Register("Mudline",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(10.00));

        public double Mudline
        {
            get { return (double)this.GetValue(MudlineProperty); }
            set
            {
                // Stored before scaling, so the mudline itself is scaled against a range that
                // already includes it.
                modelMudline = value;
                this.SetValueDp(MudlineProperty, (double)GetZeroToHundretCoords((int)value, Min, Max));
            }
        }
        #endregion

        #region InterfacePointZ
        public static readonly DependencyProperty InterfacePointZProperty =
            DependencyProperty.Register("InterfacePointZ",
                                        typeof(double),
                                        typeof(StickModelControl), new UIPropertyMetadata(75.00));

        public double InterfacePointZ
        {
            get { return (double)this.GetValue(InterfacePointZProperty); }
            set { this.SetValueDp(InterfacePointZProperty, (double)GetZeroToHundretCoords((int)value, Min, Max)); }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills p with the calling property's name, so a call from the
        /// StructureMin setter raises PropertyChanged for "StructureMin".
        /// </summary>
        void SetValueDp(DependencyProperty property, object value, [CallerMemberName] String p = null)
        {
            this.SetValue(property, value);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }

        public void SetParameters()
        {

        }

        public void SetParameters(int modelMinZ, int modelMaxZ, int depth, int mudline, int? interfaceZ)
        {
           
        }

        public static int GetTotalHeight(int min, int max)
        {
            return max - min;
        }

        /// <summary>
        /// Maps a model height onto an inverted 0 to 100 scale where min gives 100 and max gives 0.
        /// With min 10 and max 60 the span is 50 and each unit is 2, so a height of 35 gives 100 -
        /// 2 * 25 = 50. Heights outside the range fall below 0 or above 100, and the int cast
        /// truncates toward zero.
        /// </summary>
        public static int GetZeroToHundretCoords(int modelCoords, int min, int max)
        {
            try
            {
                double totalHeight = GetTotalHeight(min, max);
                // A zero span, as when min equals max, returns 0 instead of dividing by zero.
                if (totalHeight == 0)
                {
                    return 0;
                }
                double result = 100 - (100 / totalHeight) * (modelCoords - min);
                return (int)result;
            }
            catch (Exception)
            {

                // Any exception inside the calculation also yields 0.
                return 0;
            }
        }
    }
}
