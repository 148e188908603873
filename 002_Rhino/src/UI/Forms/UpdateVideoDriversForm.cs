/*
 * Defines a dialog that only sets a localized title and message about possibly outdated video
 * drivers.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  class UpdateVideoDriversForm : BaseDialog
	{
		public UpdateVideoDriversForm()
		{
			Title = Localization.LocalizeString("Update Your Video Drivers", 323);
			Message = Localization.LocalizeString("Your video drivers may be out of date.", 324);
		}
	}
}
