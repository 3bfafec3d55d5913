/*
 * Maps each capture descriptor schema version to its XSD text and to its target namespace.
 * Versions 1.0 through 1.7 come from generated resource properties, while 1.8 is read from a
 * manifest resource stream in the assembly. Both lookups return an empty string for a value
 * outside the enum.
 */
using System;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.XmlSchemas
{
    public static class XmlSchemas
    {
        /// <summary>
        /// Members carry the implicit values 0 through 8 in version order, so inserting a member
        /// shifts the numbers of those after it.
        /// </summary>
        public enum XmlSchema
        {
            XmlCaptureDescriptorV1_0,
            XmlCaptureDescriptorV1_1,
            XmlCaptureDescriptorV1_2,
            XmlCaptureDescriptorV1_3,
            XmlCaptureDescriptorV1_4,
            XmlCaptureDescriptorV1_5,
            XmlCaptureDescriptorV1_6,
            XmlCaptureDescriptorV1_7,
            XmlCaptureDescriptorV1_8
        } 

        public static string GetSchema(XmlSchema schema)
        {
            switch (schema)
            {
                case XmlSchema.XmlCaptureDescriptorV1_0:
                    return Properties.Resources.XmlCaptureDescriptorV1_0;

                case XmlSchema.XmlCaptureDescriptorV1_1:
                    return Properties.Resources.XmlCaptureDescriptorV1_1;

                case XmlSchema.XmlCaptureDescriptorV1_2:
                    return Properties.Resources.XmlCaptureDescriptorV1_2;

                case XmlSchema.XmlCaptureDescriptorV1_3:
                    return Properties.Resources.XmlCaptureDescriptorV1_3;

                case XmlSchema.XmlCaptureDescriptorV1_4:
                    return Properties.Resources.XmlCaptureDescriptorV1_4;

                case XmlSchema.XmlCaptureDescriptorV1_5:
                    return Properties.Resources.XmlCaptureDescriptorV1_5;

                case XmlSchema.XmlCaptureDescriptorV1_6:
                    return Properties.Resources.XmlCaptureDescriptorV1_6;

                case XmlSchema.XmlCaptureDescriptorV1_7:
                    return Properties.Resources.XmlCaptureDescriptorV1_7;

                case XmlSchema.XmlCaptureDescriptorV1_8:
                    // Version 1.8 is read from an embedded .xsd file.
                    using (Stream schemaStream = typeof(XmlSchemas).Assembly.GetManifestResourceStream(
                        "Dravobex.ContentCentral.BusinessObjects.XmlSchemas.XmlCaptureDescriptorV1.8.xsd"))
                    {
                        // A missing 1.8 resource throws instead of returning an empty string as
                        // unknown versions do.
                        if (schemaStream == null)
                        {
                            throw new System.InvalidOperationException(
                                "The native field snapshot schema is missing.");
                        }
                        // StreamReader detects a byte order mark and otherwise reads UTF-8; both
                        // reader and stream are disposed after the text is read.
                        using (StreamReader reader = new StreamReader(schemaStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }

                // Reached only by values cast from integers outside 0 through 8.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Each namespace ends in the version from the enum name with its underscore replaced by a
        /// dot, so V1_3 maps to a namespace ending in V1.3.
        /// </summary>
        public static string GetNamespace(XmlSchema schema)
        {
            switch (schema)
            {
                case XmlSchema.XmlCaptureDescriptorV1_0:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.0";

                case XmlSchema.XmlCaptureDescriptorV1_1:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.1";

                case XmlSchema.XmlCaptureDescriptorV1_2:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.2";

                case XmlSchema.XmlCaptureDescriptorV1_3:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.3";

                case XmlSchema.XmlCaptureDescriptorV1_4:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.4";

                case XmlSchema.XmlCaptureDescriptorV1_5:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.5";

                case XmlSchema.XmlCaptureDescriptorV1_6:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.6";

                case XmlSchema.XmlCaptureDescriptorV1_7:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.7";

                case XmlSchema.XmlCaptureDescriptorV1_8:
                    return "http://www.dravobex.com/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.8";

                default:
                    return "";
            }
        }
    }
}
