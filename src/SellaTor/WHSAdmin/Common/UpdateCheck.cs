/*
 * Checks whether a newer version of this assembly is offered. CheckAvailability gets the
 * certificates tied to the stored update certificate ID and sends them, with the current version,
 * to the update web service. It accepts the returned version and info URL only when the service
 * answers with the same certificate ID. AvailableVersion and InfoURL hold the results of the last
 * call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SellaTor.WHSAddIns.Common;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using SellaTor.WHSAdmin.Properties;
using SellaTor.WHSAdmin.WHSAddins.Service;

namespace SellaTor.WHSAdmin.Common
{
    internal class UpdateCheck
    {
        
        public static Version CurrentVersion = typeof(UpdateCheck).Assembly.GetName().Version;

        private Version m_availableVersion;
        public Version AvailableVersion
        {
            get { return m_availableVersion; }
        }

        private String m_infoURL = String.Empty;
        public String InfoURL
        {
            get { return m_infoURL; }
        }

        public Boolean CheckAvailability()
        {
            Boolean hasUpdate = false;
            // Any exception, such as a failed service call or a malformed version string, is
            // swallowed, and the method returns false.
            try
            {
                // Reset to 0.0 so that an unmatched or failed check never reports a newer version;
                // InfoURL is not reset and keeps its earlier value.
                m_availableVersion = new Version();
                Guid currentCert = Resources.ReadSettings().UpdateCertID;
                List<String> CertificatesList = new List<String>();
                Array certificates = new WHSAdminUpdate.CWHSAdminUpdateClass().GetAuthCert(currentCert.ToString("b"));
                if (certificates != null)
                {
                    foreach (String certificate in certificates)
                    {
                        CertificatesList.Add(certificate);
                    }

                    UpdateService updateService = new UpdateService();
                    UpdateInfo updateInfo = updateService.WHSAdminUpdateCheck(UpdateCheck.CurrentVersion.ToString(), CertificatesList.ToArray());
                    if (currentCert == updateInfo.certID)
                    {
                        m_availableVersion = new Version(updateInfo.Version);
                        m_infoURL = updateInfo.InfoURL ?? String.Empty;
                    }
                    hasUpdate = m_availableVersion > UpdateCheck.CurrentVersion;
                }
            }
            catch (Exception)
            {
            }

            return hasUpdate;
        }
    }
}
