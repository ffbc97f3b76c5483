/*
 * Holds the device descriptions the app knows about and answers lookups by id, name, product id or
 * manufacture id. LoadAsync reads every .json file in the app's "Transmitters" asset folder on a
 * background task and keeps only entries active for the current app id. Until LoadAsync has
 * finished, every lookup runs against an empty list. The explicit interface members forward to
 * protected virtual ones, so a subclass can override behaviour without changing the interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Newtonsoft.Json;

using MineTra.Transmitters;

namespace MineTra.Services
{
    public class DeviceMetadataService : IDeviceMetadataService
    {
        /// <summary>
        /// Stays null until first read through Transmitters. LoadAsync replaces the whole list at
        /// once, so a reader sees either the old set or the new set, never a partial one.
        /// </summary>
        private List<DeviceMetadata> m_DevicesMetadata;
        private IAppInfoService m_AppInfoService;

        public DeviceMetadataService(IAppInfoService appInfoService)
        {
            m_AppInfoService = appInfoService;
        }

        protected virtual IEnumerable<DeviceMetadata>? Transmitters
        {
            get 
            {
                // Creating an empty list here means queries made before loading return no match
                // instead of throwing.
                if (m_DevicesMetadata == null)
                {
                    m_DevicesMetadata = new List<DeviceMetadata>();
                }

                return m_DevicesMetadata;
            }
        }

        protected virtual DeviceMetadata? GetDeviceById(string id)
        {
            return this.Transmitters.Where(currentTransmitter => currentTransmitter.Id == id).FirstOrDefault();
        }

        protected virtual DeviceMetadata? GetDeviceByName(string name)
        {
            return this.Transmitters.Where(currentTransmitter => currentTransmitter.Name == name).FirstOrDefault();
        }

        protected virtual DeviceMetadata? GetDeviceByProductId(string id)
        {
            return this.Transmitters.Where(currentTransmitter => currentTransmitter.IsCompatibleProductId(id)).FirstOrDefault();
        }

        /// <summary>
        /// Where is evaluated lazily, but it is bound to the list instance current at call time, so
        /// a later LoadAsync is not reflected in an enumerable obtained earlier.
        /// </summary>
        protected virtual IEnumerable<DeviceMetadata>? GetDeviceByManufactureId(string id)
        {
            return this.Transmitters.Where(currentTransmitter => currentTransmitter.IsCompatibleManufactureId(id));
        }

        /// <summary>
        /// Returns true whether or not any file loaded. If listing the folder fails, the previous
        /// list is kept.
        /// </summary>
        protected virtual Task<bool> LoadAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    // The extension check is case-sensitive, so a file named "X.JSON" is skipped.
                    string[] files = Application.Context.Assets.List("Transmitters").Where(file => Path.GetExtension(file) == ".json").ToArray();
                    var deviceMetadataList = new List<DeviceMetadata>();
                    foreach(string file in files)
                    {
                        string json = null;
                        DeviceMetadata metadata = null;

                        try
                        {
                            Stream s = Application.Context.Assets.Open(Path.Combine("Transmitters", file));
                            using (StreamReader sr = new StreamReader(s))
                            {
                                json = sr.ReadToEnd();
                            }

                            metadata = JsonConvert.DeserializeObject<DeviceMetadata>(json);

                            // A failure in reading or parsing one file only skips that file.
                            if (metadata != null && metadata.IsActiveForApp(m_AppInfoService.Id))
                            {
                                deviceMetadataList.Add(metadata);
                            }
                        }
                        catch(Exception)
                        {
                        }
                    }

                    m_DevicesMetadata = deviceMetadataList;
                }
                catch (Exception)
                {
                }
                return true;
            });
        }

        IEnumerable<DeviceMetadata>? IDeviceMetadataService.Devices 
        { 
            get
            {
                return this.Transmitters;
            }
        }

        DeviceMetadata? IDeviceMetadataService.GetDeviceById(string id)
        {
            return GetDeviceById(id);
        }

        DeviceMetadata? IDeviceMetadataService.GetDeviceByName(string name)
        {
            return GetDeviceByName(name);
        }

        DeviceMetadata? IDeviceMetadataService.GetDeviceByProductId(string id)
        {
            return GetDeviceByProductId(id);
        }

        IEnumerable<DeviceMetadata>? IDeviceMetadataService.GetDeviceByManufactureId(string id)
        {
            return GetDeviceByManufactureId(id);
        }

        Task<bool> IDeviceMetadataService.LoadAsync()
        {
            return LoadAsync();
        }
    }
}
