/*
 * Provides a numeric spin box: a text box plus up and down buttons that edit one double, Value,
 * kept between MinValue and MaxValue. Value, MinValue and MaxValue are dependency properties, and
 * Value also raises PropertyChanged through the lock-free event below. The buttons step Value by
 * Increment and clamp it to the range. Typing is filtered in ValueText_TextChanged down to integer
 * text and pushed into Value, and leaving the text box parses it again as a double.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;


namespace SOLDERA.NormalizeBI.ConfigurationWizard.Steps.Controls
{
    public partial class NumericControl : UserControl,INotifyPropertyChanged
    {
		/// <summary>
		/// Registered with no metadata, so each of the three properties defaults to 0; MaxValue
		/// must be set or any step above 0 clamps to 0.
		/// </summary>
		public static readonly DependencyProperty ValueDependency = DependencyProperty.Register(
			"Value",
			typeof(double),
			typeof(NumericControl));

		public static readonly DependencyProperty MinValueDependency = DependencyProperty.Register(
			"MinValue",
			typeof(double),
			typeof(NumericControl));

		public static readonly DependencyProperty MaxValueDependency = DependencyProperty.Register(
			"MaxValue",
			typeof(double),
			typeof(NumericControl));

		private PropertyChangedEventHandler _PropertyChanged_backing;

        private double _Increment;
        private double _NumericValue = 0;
        public NumericControl()
        {
            this.InitializeComponent();
        }

		// The double property wrapper for this dependency property is defined here for convenience, but 
		// is not part of the dependency property, internally.
		public double Value
		{
			get { return (double)this.GetValue(ValueDependency); }
			// This setter only runs when Value is assigned through the wrapper, as the handlers
			// below do; a binding or a direct SetValue writes the dependency property without
			// raising PropertyChanged here.
			set { 
					this.SetValue(ValueDependency, value);
					this._NumericValue = value;
					this.NotifyPropertyChanged("Value");
			}
		}

        /// <summary>
        /// Increment defaults to 0, in which case the buttons only clamp Value into the range.
        /// </summary>
        public double Increment
        {
            get { return this._Increment; }
            set { this._Increment = value; }
        }


		// The double property wrapper for this dependency property is defined here for convenience, but 
		// is not part of the dependency property, internally.
		public double MaxValue
		{
			get { return (double)GetValue(MaxValueDependency); }
			set { SetValue(MaxValueDependency, value); }
		}


		// The double property wrapper for this dependency property is defined here for convenience, but 
		// is not part of the dependency property, internally.
		public double MinValue
		{
			get { return (double)GetValue(MinValueDependency); }
			set { SetValue(MinValueDependency, value); }
		}

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // Example: Value 9, Increment 2, MaxValue 10 gives added 11, which is above 10, so
            // Value becomes 10.
            double added = this.Value + this.Increment;
            if (added > this.MaxValue)
            {
                this.Value = MaxValue;
            }
            else
            {
                this.Value = added;
            }
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the up button: Value 1, Increment 2, MinValue 0 gives sub -1, which is below
            // 0, so Value becomes 0.
            double sub = this.Value - this.Increment;
            if (sub < this.MinValue)
            {
                this.Value = MinValue;
            }
            else
            {
                this.Value = sub;
            }
        }

        private void ValueText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Parses the text as a double; empty or non-numeric text ends in the catch and
                // sets Value to 0.
                this.Value = double.Parse(this.ValueText.Text);
            }
            catch(Exception ex)
            {
                this.Value = 0;
            }
           
        }

		public event PropertyChangedEventHandler PropertyChanged
        {
			add
			{
				// Important to use a custom event delegate to avoid problems with custom add and remove
				// event-handlers, described here: http://msdn.microsoft.com/en-us/library/bb882534.aspx 
				PropertyChangedEventHandler propertyChangedEventHandler1 = this._PropertyChanged_backing;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				// Compare-and-swap loop: combine the handler into a snapshot, then store the
				// result only if the field still holds that snapshot, and retry if another thread
				// changed it meanwhile.
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler1;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler1 = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged_backing, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler1 != propertyChangedEventHandler2);
			}
			// Same retry loop as add, using Delegate.Remove.
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler1 = this._PropertyChanged_backing;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler1;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler1 = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged_backing, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler1 != propertyChangedEventHandler2);
			}
		}


		public void NotifyPropertyChanged(string propertyName)
        {
			if (this._PropertyChanged_backing != null)
			{
				this._PropertyChanged_backing(this, new PropertyChangedEventArgs(propertyName));
			}

		}

        private void ValueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            int val;
            // Text that is not an integer loses its last character, so typing "1." is cut back to
            // "1"; an integer above MaxValue is replaced by MaxValue, so "15" with MaxValue 10
            // becomes "10".
            if(int.TryParse(this.ValueText.Text,out val))
            {
                if(val > this.MaxValue)
                {
                    this.ValueText.Text = this.MaxValue.ToString();
                }
            }
            else if (this.ValueText.Text.Length > 0)
            {
                // Assigning Text raises TextChanged again before this call returns, so the
                // shortened text goes through the same checks in a nested call.
                this.ValueText.Text=this.ValueText.Text.Remove(this.ValueText.Text.Length-1);
            }
            // Value is only updated when the text, after filtering, is an integer; MinValue is not
            // applied while typing.
            if (int.TryParse(this.ValueText.Text, out val))
            {
                this.Value = val;
            }
        }
    }
}
