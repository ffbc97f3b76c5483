/*
 * Describes one device type and tests whether a manufacturer id or product id belongs to it,
 * directly, through its subcategories, or through companion devices. Only the companion checks
 * accept a null array. The other lookups read ActiveApps, SubCategories or ManufactureIds without
 * a null check, so those arrays must be set before use.
 */
using System;
using System.Linq;

namespace MineTra.Transmitters
{
    public class DeviceMetadata
    {
        public string Id { get; set; }

        public string[] ManufactureIds { get; set; }

        public string ProductId { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public string DeviceType { get; set; }

        public string DeviceViewModel { get; set; }

        public string deviceConfigurationView { get; set; }

        public string deviceMonitorView { get; set; }

        public string[] ActiveApps { get; set; }
        
        public bool IsCreatable { get; set; }

        public int Priority { get; set; }

        public DeviceMetadataSubCategory[] SubCategories { get; set; }

        public DeviceCompanion[] DeviceCompanions { get; set; }

        public bool IsActiveForApp(string appId)
        {
            return ActiveApps.Contains(appId);
        }

        public DeviceMetadataSubCategory GetSubCategoryByProductId(string productId)
        {
            // Subcategories are searched in array order, and the first that lists the product id
            // is returned; null means no match.
            foreach (var subCategory in SubCategories)
            {
                if (subCategory.ProductIds.Contains(productId))
                    return subCategory;
            }

            return null;
        }

        public bool IsCompanionByManufactureId(string manufactureId)
        {
            if (DeviceCompanions == null)
                return false;

            foreach (var deviceCompanion in DeviceCompanions)
            {
                // Matching uses exact, case-sensitive string equality.
                if (deviceCompanion.manufactureId == manufactureId)
                    return true;
            }

            return false;
        }

        public bool IsCompanionProductId(string productId)
        {
            if (DeviceCompanions == null)
                return false;

            foreach (var deviceCompanion in DeviceCompanions)
            {
                if (deviceCompanion.productIds.Contains(productId))
                    return true;
            }

            return false;
        }

        public bool IsCompatibleManufactureId(string manufactureId)
        {
            return ManufactureIds.Contains(manufactureId);
        }

        public bool IsCompatibleProductId(string productId)
        {
            // An exact match on the device's own ProductId succeeds before any subcategory is
            // searched.
            if (productId == this.ProductId)
                return true;

            foreach (var subCategory in SubCategories)
            {
                if (subCategory.ProductIds.Contains(productId))
                    return true;
            }

            return false;
        }
    }
}
