/*
 * Builds the configuration page in code: a scrolling list of navigation buttons bound to view
 * model paths, a save/send/delete bar, and two dimming overlays shown while saving or deleting.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MineTra.Controls;
using MineTra.Enums;
using MineTra.ValueConverters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class ConfigurationView : ContentPage
    {
        private Grid MainGrid, ButtonGrid, m_SaveProgress, m_DeleteProgress;

        public ConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page resources win over application ones; a key found in neither throws
        /// KeyNotFoundException.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"Resource '{key}' not found");
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("InvertBooleanIValueConverter", new InvertBooleanIValueConverter());

            SetBinding(TitleProperty, new Binding("Title"));
            BackgroundColor = (Color)GetResource("NormalBackColor");

            string iconFontFamily = Device.RuntimePlatform == Device.iOS ? "MineTraFont" : null;

            // Main grid
            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollView = new ScrollView();
            var contentGrid = new Grid();
            contentGrid.SetValue(Grid.RowDefinitionsProperty,
                new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto"));

            // Invalid configuration warning
            var warningGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(warningGrid, 0);
            warningGrid.SetBinding(IsVisibleProperty, new Binding("Project.TransmitterViewModel.IsConfigurationValid", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanConverter"))
            {
                FallbackValue = "False"
            });

            var warningStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(8)
            };

            var warningIcon = new IconLabel
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 32,
                TextColor = Color.Red
            };
            Grid.SetColumn(warningIcon, 0);
            warningIcon.SetValue(IconLabel.OrientationProperty, ImageOrientation.ImageCentered);
            warningIcon.Text = (string)GetResource("Warning");
            warningIcon.FontFamily = iconFontFamily;
            warningStack.Children.Add(warningIcon);

            var warningLabel = new Label
            {
                FontSize = 24,
                TextColor = Color.Black,
                Text = "Configuration invalid"
            };
            Grid.SetColumn(warningLabel, 1);
            warningStack.Children.Add(warningLabel);

            warningGrid.Children.Add(warningStack);
            contentGrid.Children.Add(warningGrid);

            // Transmitter / serial number
            var transmitterButton = new NavigationButton();
            Grid.SetRow(transmitterButton, 1);
            transmitterButton.Style = (Style)GetResource("NavigationButtonStyle");
            transmitterButton.SetBinding(ContentViewControl.CommandProperty, new Binding("TransmitterInfoCommand"));
            transmitterButton.SetBinding(NavigationButton.ImageNameProperty, new Binding("Project.TransmitterViewModel.ImageName"));
            transmitterButton.SetValue(ContentViewControl.HeaderProperty, "Transmitter / Serial number");
            transmitterButton.SetBinding(ContentViewControl.TextProperty, new Binding("Project.TransmitterViewModel.NameSerialNumber"));
            contentGrid.Children.Add(transmitterButton);

            // Divider
            var divider = new GradientDivider { HeightRequest = 8 };
            Grid.SetRow(divider, 2);
            divider.BackgroundColor = (Color)GetResource("BackgroundBrush");
            divider.Margin = new Thickness(0, -7, 0, 0);
            contentGrid.Children.Add(divider);

            // Tag / user sign
            var tagButton = new NavigationButton();
            Grid.SetRow(tagButton, 3);
            tagButton.Style = (Style)GetResource("NavigationButtonStyle");
            tagButton.SetBinding(ContentViewControl.CommandProperty, new Binding("TransmitterTagCommand"));
            tagButton.SetValue(ContentViewControl.HeaderProperty, "Tag / User sign");
            tagButton.SetBinding(ContentViewControl.TextProperty, new Binding("Project.TransmitterViewModel.TransmitterTag", BindingMode.OneWay));
            tagButton.SetBinding(ContentViewControl.HasValidationErrorProperty, new Binding("Project.TransmitterViewModel.IsTransmitterTagValid", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanIValueConverter")));
            tagButton.Icon = (string)GetResource("DeviceTag");
            tagButton.Margin = new Thickness(0, -5, 0, -5);
            contentGrid.Children.Add(tagButton);

            // Sensor type
            var sensorTypeButton = new NavigationButton();
            Grid.SetRow(sensorTypeButton, 4);
            sensorTypeButton.Style = (Style)GetResource("NavigationButtonStyle");
            sensorTypeButton.SetBinding(ContentViewControl.CommandProperty, new Binding("SensorTypeCommand"));
            sensorTypeButton.SetValue(ContentViewControl.HeaderProperty, "Sensor type");
            sensorTypeButton.SetBinding(ContentViewControl.TextProperty, new Binding("SensorTypeDescription", BindingMode.OneWay));
            sensorTypeButton.SetBinding(ContentViewControl.HasValidationErrorProperty, new Binding("Project.TransmitterViewModel.IsSensorTypeValid", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanIValueConverter")));
            sensorTypeButton.Icon = (string)GetResource("SensorType");
            sensorTypeButton.Margin = new Thickness(0, -5, 0, -5);
            sensorTypeButton.SetBinding(IsEnabledProperty, new Binding("Project.TransmitterViewModel.IsSensorTypeReadOnly", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanIValueConverter")));
            contentGrid.Children.Add(sensorTypeButton);

            // Range
            var rangeButton = new NavigationButton();
            Grid.SetRow(rangeButton, 5);
            rangeButton.Style = (Style)GetResource("NavigationButtonStyle");
            rangeButton.SetBinding(ContentViewControl.CommandProperty, new Binding("TemperatureCommand"));
            rangeButton.SetValue(ContentViewControl.HeaderProperty, "Range");
            rangeButton.SetBinding(ContentViewControl.TextProperty, new Binding("Project.TransmitterViewModel.Range", BindingMode.OneWay));
            rangeButton.SetBinding(ContentViewControl.HasValidationErrorProperty, new Binding("Project.TransmitterViewModel.IsRangeValid", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanIValueConverter")));
            rangeButton.Icon = (string)GetResource("Range");
            rangeButton.Margin = new Thickness(0, -5, 0, -5);
            contentGrid.Children.Add(rangeButton);

            // Output
            var outputButton = new NavigationButton();
            Grid.SetRow(outputButton, 6);
            outputButton.Style = (Style)GetResource("NavigationButtonStyle");
            outputButton.SetBinding(ContentViewControl.CommandProperty, new Binding("OutputCommand"));
            outputButton.SetValue(ContentViewControl.HeaderProperty, "Output");
            outputButton.SetBinding(ContentViewControl.TextProperty, new Binding("Project.TransmitterViewModel.Output", BindingMode.OneWay));
            outputButton.Icon = (string)GetResource("Output");
            outputButton.Margin = new Thickness(0, -5, 0, -5);
            contentGrid.Children.Add(outputButton);

            // Error monitoring
            var errorMonitoringButton = new NavigationButton();
            Grid.SetRow(errorMonitoringButton, 7);
            errorMonitoringButton.Style = (Style)GetResource("NavigationButtonStyle");
            errorMonitoringButton.SetBinding(ContentViewControl.CommandProperty, new Binding("ErrorMonitoringCommand"));
            errorMonitoringButton.SetValue(ContentViewControl.HeaderProperty, "Error monitoring");
            errorMonitoringButton.SetBinding(ContentViewControl.TextProperty, new Binding("Project.TransmitterViewModel.ErrorMonitoringValue", BindingMode.OneWay));
            errorMonitoringButton.Icon = (string)GetResource("ErrorMonitoring");
            errorMonitoringButton.Margin = new Thickness(0, -5, 0, -5);
            contentGrid.Children.Add(errorMonitoringButton);

            // Error correction
            var errorCorrectionButton = new NavigationButton();
            Grid.SetRow(errorCorrectionButton, 8);
            errorCorrectionButton.Style = (Style)GetResource("NavigationButtonStyle");
            errorCorrectionButton.SetBinding(ContentViewControl.CommandProperty, new Binding("ErrorCorrectionCommand"));
            errorCorrectionButton.SetValue(ContentViewControl.HeaderProperty, "Error correction");
            errorCorrectionButton.SetBinding(ContentViewControl.TextProperty, new Binding("ErrorCorrectionStatus"));
            errorCorrectionButton.SetBinding(ContentViewControl.HasValidationErrorProperty, new Binding("Project.TransmitterViewModel.IsErrorCorrectionValid", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanIValueConverter")));
            errorCorrectionButton.Icon = (string)GetResource("ErrorCorrection");
            errorCorrectionButton.Margin = new Thickness(0, -5, 0, -5);
            errorCorrectionButton.SetBinding(IsVisibleProperty, new Binding("Project.TransmitterViewModel.Transmitter.IsErrorCorrectionSupported")
            {
                FallbackValue = "False"
            });
            contentGrid.Children.Add(errorCorrectionButton);

            // HART
            var hartButton = new NavigationButton();
            Grid.SetRow(hartButton, 9);
            hartButton.Style = (Style)GetResource("NavigationButtonStyle");
            hartButton.SetBinding(ContentViewControl.CommandProperty, new Binding("HartCommand"));
            hartButton.SetValue(ContentViewControl.HeaderProperty, "HART");
            hartButton.SetBinding(ContentViewControl.TextProperty, new Binding("Project.TransmitterViewModel.HartInfo"));
            hartButton.SetBinding(ContentViewControl.HasValidationErrorProperty, new Binding("Project.TransmitterViewModel.IsHartValid", BindingMode.OneWay,
                (IValueConverter)GetResource("InvertBooleanIValueConverter")));
            hartButton.Icon = (string)GetResource("Hart");
            hartButton.Margin = new Thickness(0, -5, 0, -5);
            hartButton.SetBinding(IsVisibleProperty, new Binding("Project.TransmitterViewModel.IsHartSupported")
            {
                FallbackValue = "False"
            });
            contentGrid.Children.Add(hartButton);

            scrollView.Content = contentGrid;
            mainGrid.Children.Add(scrollView);

            // Button bar
            var buttonGrid = new Grid { Margin = new Thickness(4, 0, 4, 4) };
            Grid.SetRow(buttonGrid, 1);
            buttonGrid.SetValue(Grid.ColumnDefinitionsProperty,
                new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*,*"));

            var saveButton = new ImageButtonEx();
            Grid.SetColumn(saveButton, 0);
            saveButton.Style = (Style)GetResource("ImageButtonStyle");
            saveButton.Icon = (string)GetResource("Save");
            saveButton.Margin = new Thickness(4, 4, 0, 4);
            saveButton.SetBinding(IsEnabledProperty, new Binding("Project.TransmitterViewModel.IsConfigurationValid", BindingMode.OneWay));
            saveButton.SetBinding(ContentViewControl.IsTouchEnabledProperty, new Binding("Project.TransmitterViewModel.IsConfigurationValid", BindingMode.OneWay));
            saveButton.SetBinding(ContentViewControl.CommandProperty, new Binding("SaveCommand"));
            buttonGrid.Children.Add(saveButton);

            var sendButton = new ImageButtonEx();
            Grid.SetColumn(sendButton, 1);
            sendButton.Style = (Style)GetResource("ImageButtonStyle");
            sendButton.Icon = (string)GetResource("Send");
            sendButton.Margin = new Thickness(0, 4, 0, 4);
            sendButton.SetBinding(IsEnabledProperty, new Binding("Project.TransmitterViewModel.IsConfigurationValid", BindingMode.OneWay));
            sendButton.SetBinding(ContentViewControl.IsTouchEnabledProperty, new Binding("Project.TransmitterViewModel.IsConfigurationValid", BindingMode.OneWay));
            sendButton.SetBinding(ContentViewControl.CommandProperty, new Binding("SendConfigurationCommand"));
            buttonGrid.Children.Add(sendButton);

            var deleteButton = new ImageButtonEx();
            Grid.SetColumn(deleteButton, 2);
            deleteButton.SetValue(ContentViewControl.IconSizeProperty, 40d);
            deleteButton.SetValue(ButtonBase.CornerRadiusProperty, 5d);
            deleteButton.SetValue(ButtonBase.BorderWidthProperty, 2d);
            deleteButton.Icon = (string)GetResource("Delete");
            deleteButton.Margin = new Thickness(0, 4, 4, 4);
            deleteButton.SetBinding(IsEnabledProperty, new Binding("CanDeleteProject"));
            deleteButton.SetBinding(ContentViewControl.IsTouchEnabledProperty, new Binding("CanDeleteProject"));
            deleteButton.Background = (Color)GetResource("NormalBackColor");
            deleteButton.ForgroundColor = (Color)GetResource("DeleteColor");
            deleteButton.BorderColor = (Color)GetResource("DeleteColor");
            deleteButton.SetBinding(ContentViewControl.CommandProperty, new Binding("DeleteCommand"));
            buttonGrid.Children.Add(deleteButton);

            mainGrid.Children.Add(buttonGrid);

            // Save progress overlay
            var saveProgress = new Grid();
            Grid.SetRowSpan(saveProgress, 2);
            saveProgress.SetBinding(IsVisibleProperty, new Binding("IsSaving") { FallbackValue = "False" });
            saveProgress.Children.Add(new BoxView
            {
                Color = Color.Black,
                Opacity = 0.5,
                Margin = new Thickness(0, -8, 0, 0)
            });

            var savedIcon = new IconLabel
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 150,
                TextColor = Color.FromHex("#7AC943")
            };
            savedIcon.SetValue(IconLabel.OrientationProperty, ImageOrientation.ImageCentered);
            savedIcon.Text = (string)GetResource("Saved");
            savedIcon.FontFamily = iconFontFamily;
            saveProgress.Children.Add(savedIcon);
            mainGrid.Children.Add(saveProgress);

            // Delete progress overlay
            var deleteProgress = new Grid();
            Grid.SetRowSpan(deleteProgress, 2);
            deleteProgress.SetBinding(IsVisibleProperty, new Binding("IsDeleting") { FallbackValue = "False" });
            deleteProgress.Children.Add(new BoxView
            {
                Color = Color.Black,
                Opacity = 0.5,
                Margin = new Thickness(0, -8, 0, 0)
            });

            var deletedIcon = new IconLabel
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 150,
                TextColor = Color.FromHex("#FF375D")
            };
            deletedIcon.SetValue(IconLabel.OrientationProperty, ImageOrientation.ImageCentered);
            deletedIcon.Text = (string)GetResource("Deleted");
            deletedIcon.FontFamily = iconFontFamily;
            deleteProgress.Children.Add(deletedIcon);
            mainGrid.Children.Add(deleteProgress);

            MainGrid = mainGrid;
            ButtonGrid = buttonGrid;
            m_SaveProgress = saveProgress;
            m_DeleteProgress = deleteProgress;

            Content = mainGrid;
        }
    }
}
