/*
 * Window hosting the rsui control bound to a Ruleset: Save asks the ruleset to save through
 * OnSet("Save"), Close closes only when rsui agrees, and on closing the window's DialogResult
 * becomes true only when the ruleset's Result is a Windows Forms DialogResult of OK.
 */
using System.Windows;
using System.Windows.Controls;

namespace RecognizePagesAndFields.Rul
{
	/// <summary>
	/// Interaction logic for frame.xaml
	/// </summary>
	public partial class Frame : Window
	{	
		public Frame()
		{
			InitializeComponent();
		}
		
		public Frame(Ruleset ruleset) : this()
		{
			this.rsui.Ruleset = ruleset;			
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			this.rsui.Ruleset.OnSet("Save",null);			
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
            if (this.rsui.OnCanCloseRS())
            {
                this.Close();
            }
		}
				
		void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // Defaulting to false makes a missing ruleset or any other Result report cancel to the
            // caller.
            this.DialogResult = false;
            if (this.rsui.Ruleset != null && this.rsui.Ruleset.Result is System.Windows.Forms.DialogResult)
            {
                System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)this.rsui.Ruleset.Result;
                this.DialogResult = (result == System.Windows.Forms.DialogResult.OK);
            }            
		}
	}
}
