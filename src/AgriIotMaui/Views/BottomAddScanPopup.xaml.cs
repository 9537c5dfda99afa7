/*
 * A bottom popup that binds a scan model as its binding context. The caller can change the chosen
 * group through the popup. Group taps go to an optional caller callback. Confirm closes the popup
 * and then hands the model to the confirm callback, while cancel only closes it.
 */
using AgriIotMaui.DataLogic;
using CommunityToolkit.Maui.Views;

namespace AgriIotMaui.Views
{
    public partial class BottomAddScanPopup : Popup
    {
        IotDeviceScanModel m_currentModel;
        public Action<object, object> ConfirmEvent;
        public Action<object> GroupClickedEvent;
        /// <summary>
        /// pickerControlHeight sets the picker's requested height, 400 by default; groupClick may
        /// be null, in which case group taps do nothing.
        /// </summary>
        public BottomAddScanPopup(IotDeviceScanModel model, Action<object, object> itemClick, Action<object> groupClick = null,double pickerControlHeight = 400)
        {
            this.InitializeComponent();
            clPickerView.HeightRequest = pickerControlHeight;
            this.ConfirmEvent = itemClick;
            this.GroupClickedEvent = groupClick;
            this.m_currentModel = model;
            this.BindingContext = m_currentModel;
        }

        /// <summary>
        /// Does nothing when the popup was built with a null model.
        /// </summary>
        public void UpdatePopUpGroup(DevGroup group)
        {
            if (this.m_currentModel != null)
            {
                this.m_currentModel.GroupPath = group.Path;
                this.m_currentModel.GroupPathName = group.Name;
                lbl_add_group.Text = group.Name;
            }
        }


        private void DeviceGroup_Tapped(object sender, TappedEventArgs e)
        {
            if(this.GroupClickedEvent != null)
            {
                this.GroupClickedEvent(sender);
            }
        }

        private void ConfirmButton_Clicked(object sender, TappedEventArgs e)
        {
            // The popup closes before the confirm callback runs with the current model.
            this.Close();
            if(this.ConfirmEvent != null)
            {
                this.ConfirmEvent(sender, m_currentModel);
            }
        }

        private void CancelButton_Clicked(object sender, TappedEventArgs e)
        {
            this.Close();
        }
    }
}
