/*
 * Chooses the factory layout by project name and parses the user block and then the factory block
 * from one reader. The user block always uses the same layout and must come first, because the
 * reader is sequential and the factory block follows it.
 */
using System;
using MineTra.Utilities;

namespace MineTra.Transmitters.Nfc
{
    public static class NfcFactory
    {
        public static ValueTuple<UserConfigBase, FactoryConfigBase>
            NfcConfigCreate(string ProjectName, ByteReader reader)
        {
            // The match is exact and case-sensitive. Any other value, including null, falls
            // through to the base factory layout.
            if (ProjectName == "SC1904")
            {
                UserConfigBase createdUser = new UserConfigBase(reader);
                FactoryConfigSC1904 createdFactory = new FactoryConfigSC1904(reader);
                return new ValueTuple<UserConfigBase, FactoryConfigBase>(createdUser, createdFactory);
            }
            if (ProjectName == "SC2001")
            {
                UserConfigBase createdUser = new UserConfigBase(reader);
                FactoryConfigSC2001 createdFactory = new FactoryConfigSC2001(reader);
                return new ValueTuple<UserConfigBase, FactoryConfigBase>(createdUser, createdFactory);
            }
            else
            {
                UserConfigBase createdUser = new UserConfigBase(reader);
                FactoryConfigBase createdFactory = new FactoryConfigBase(reader);
                return new ValueTuple<UserConfigBase, FactoryConfigBase>(createdUser, createdFactory);
            }
        }
    }
}
