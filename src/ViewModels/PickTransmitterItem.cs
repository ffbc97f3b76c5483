/*
 * Immutable pair of a name and an image string, both fixed at construction.
 */
namespace MineTra.ViewModels
{
    public class PickTransmitterItem
    {
        public PickTransmitterItem(string name, string image)
        {
            Name = name;
            Image = image;
        }

        public string Name { get; private set; }
        public string Image { get; private set; }
    }
}
