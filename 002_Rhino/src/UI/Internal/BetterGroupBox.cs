using Eto.Drawing;

namespace Rhino.UI.Internal;

using Eto.Forms;

/// <summary>
/// BetterGroupBox class to create a group box with a label and content.
/// </summary>
class BetterGroupBox : Panel
{

    /// <summary>
    /// Gets or sets the text of the title label.
    /// </summary>
    public string Text
    {
        // Returns an empty string rather than null, so callers can compare the text without a null
        // check.
        get => Title.Text ?? string.Empty;
        set
        {
            Title.Text = value;
            // The title label is hidden when the text is empty, so the box shows no empty row
            // above the group.
            Title.Visible = !string.IsNullOrEmpty(value);
        }
    }


    /// <summary>
    /// Gets the title label.
    /// </summary>
    public Label Title { get; }

    /// <summary>
    /// Gets the group of the BetterGroupBox.
    /// </summary>
    public RoundedPanel Group { get; }

    /// <summary>
    /// Gets the content inside the group.
    /// </summary>
    public Control InternalContent
    {
        get => Group.Content;
        set => Group.Content = value;
    }

    /// <summary>
    /// Initializes and creates a new instance of the BetterGroupBox class.
    /// </summary>
    public BetterGroupBox()
    {
        Title = new()
        {
            TextAlignment = TextAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
        };
        // Set through the property so the empty title starts out hidden.
        Text = string.Empty;
        Padding = new(2);
        // Transparent colours leave only the rounded outline drawn around the inner content.
        Group = new(4)
        {
            BackgroundColor = Colors.Transparent,
            FillColor = Colors.Transparent,
        };
        Content = new StackLayout
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            VerticalContentAlignment = VerticalAlignment.Stretch,
            Orientation = Orientation.Vertical,
            Spacing = 4,
            Items =
            {
                Title,
                Group,
            },
        };
    }
}
