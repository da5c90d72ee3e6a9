/*
 * Checks whether a licence string matches a key derived from this processor's identity.
 * VerifyLicence reads the serial number from the console "ver" response and the MAC address of
 * Ethernet adapter 0. It builds two strings from the module, each identifier and the product code,
 * hashes each with HashToLicenceKey, and accepts the licence if it equals either key, trying the
 * serial first. Failures leave an identifier empty or return false, and are logged only when
 * verbose is set.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Crestron.SimplSharp;
using Crestron.SimplSharp.Cryptography;

namespace quateLix
{
    internal static class LicenceVerifier
    {
        /// <summary>
        /// Turns the 16-byte MD5 of the ASCII text into 32 letters, one per nibble with the high
        /// nibble first, in eight blocks of four joined by dashes, so the key is always 39
        /// characters.
        /// </summary>
        internal static string HashToLicenceKey(string s)
        {
            MD5 md5 = MD5.Create();
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            byte[] hash = md5.ComputeHash(bytes);
            char[] characterTable = new char[]
            {
				'A', 'C', 'E',
				'G', 'J', 'L',
				'N', 'P', 'R',
				'T', 'V', 'X',
				'B', 'D', 'F',
				'H'
            };
            string output = string.Empty;
            for (int i = 0; i < 32; i++)
            {
                // Even i takes the high nibble of byte i/2 and odd i the low one; each nibble from
                // 0 to 15 indexes the 16-entry table, so byte 0x3A gives table[3] then table[10].
                output += characterTable[(i % 2 == 0) ?
                hash[i / 2] >> 4 : hash[i / 2] & 0xf];
                // A dash goes after every fourth character except the last, giving seven dashes.
                if ((i % 4 == 3) && (i != 31))
                    output += "-";
            }
            return output;
        }

        internal static bool VerifyLicence(string module, string productCode, string licence, bool verbose)
        {
            string serialNumber = String.Empty;

            Match match = Match.Empty;

            string response = String.Empty;

            // Read the "ver" command from the console to extract the serial number (we do this first as
            // this allows us to verify against a processor licence)

            try
            {
                if (CrestronConsole.SendControlSystemCommand("ver", ref response))
                {
                    // Captures the text between '#' and the closing ']' of a bracketed part of the
                    // response; with no match the serial stays empty.
                    Regex regex = new Regex(@".+?\[.+#(.+?)\]");

                    match = regex.Match(response);

                    if (match.Success)
                    {
                        serialNumber = match.Groups[1].Value;
                    }
                }
            }
            catch (Exception e)
            {
                // Ignore

                if (verbose) ErrorLog.Warn("{0}: Unable to resolve processor serial number: {1}", module, e.Message);
            }

            // Now try to get the program slot MAC address

            string macAddress = String.Empty;

            try
            {
                macAddress = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, 0);
                // Lowercasing and stripping dot, dash and colon separators leaves bare hex digits
                // whatever format the MAC comes in.
                macAddress = macAddress.ToLower();
                macAddress = macAddress.Replace(".", String.Empty);
                macAddress = macAddress.Replace("-", String.Empty);
                macAddress = macAddress.Replace(":", String.Empty);
            }
            catch (Exception e)
            {
                // Ignore

                if (verbose) ErrorLog.Warn("{0}: Unable to resolve processor MAC address: {1}", module, e.Message);
            }

            // Only stops when both are empty; with one missing, its key is still computed from
            // empty text while the other may still match.
            if (String.IsNullOrEmpty(serialNumber) && String.IsNullOrEmpty(macAddress))
            {
                // We can't continue because we have no way to verify the licence

                if (verbose) ErrorLog.Error("{0}: Cannot verify licence [{1}] - unable to continue", module, licence);

                return false;
            }

            try
            {
                // Module and product code are lowercased and trimmed, so case and surrounding
                // spaces in the inputs don't change the key.
                string serialNumberLicence = String.Format("{0}{1}{2}", module.ToLower().Trim(), serialNumber.ToLower(), productCode.ToLower().Trim());

                string serialNumberLicenceKey = HashToLicenceKey(serialNumberLicence);

                string macAddressLicence = String.Format("{0}{1}{2}", module.ToLower().Trim(), macAddress.ToLower(), productCode.ToLower().Trim());

                string macAddressLicenceKey = HashToLicenceKey(macAddressLicence);

                // Keys hold only uppercase letters and dashes, so uppercasing the licence makes
                // the match case-insensitive; a null licence throws here and ends in the catch,
                // returning false.
                if (serialNumberLicenceKey == licence.ToUpper())
                {
                    ErrorLog.Notice("{0}: Licence verification successful against processor serial number", module);

                    return true;
                }

                if (macAddressLicenceKey == licence.ToUpper())
                {
                    ErrorLog.Notice("{0}: Licence verification successful against processor MAC address", module);

                    return true;
                }

                if (verbose) ErrorLog.Error("{0}: Licence verification failed [{1}] for MAC '{2}'", module, licence, macAddress);
            }
            catch (Exception e)
            {
                if (verbose) ErrorLog.Error("{0}: Licence verification failed [{1}] for MAC '{2}': {3}", module, licence, macAddress, e.Message);
            }

            return false;
        }
    }
}
