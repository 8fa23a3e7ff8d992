/*
 * Settings form contract: an OK-click handler plus a validation check.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    public interface IUserSettingsGui
    {
        void buttonOk_Clicked(object sender, EventArgs e);
        bool ValidateSettings();
    }
}
