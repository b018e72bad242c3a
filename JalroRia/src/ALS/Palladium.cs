/*
 * Checks a module licence by handing the hotel licence info and the interface's code, both read
 * through Controller.SybaseAdapter, to the native checkKeys in crpt_int.dll. A result of 1 means
 * licensed.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JalroRia.ALS
{
    public class Palladium
    {
        /// <summary>
        /// Native check taking the interface id and two ANSI text buffers; the return value is
        /// marshalled as a 4-byte integer.
        /// </summary>
        [DllImport("crpt_int.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern UInt32 checkKeys(Int32 id, StringBuilder hotelInfo, StringBuilder oldKey);

        [DllImport("crpt_int.dll")]
        private static extern int getVer();
        /// <summary>
        /// Passes the native library's version number through unchanged.
        /// </summary>
        public static int getVersion()
        {
            return getVer();
        }
        public static bool CheckModuleLicence(int interId)
        {
            UInt32 res = 0;

            try
            {
                // Builders are seeded with the licence info and the interface code, so the native
                // call receives both as ANSI buffers.
                StringBuilder hotelInfo = new StringBuilder(Controller.SybaseAdapter.GetHotelLicInfo());
                StringBuilder oldKey2 = new StringBuilder(Controller.SybaseAdapter.GetInterfaceCode(interId));

                res = checkKeys(interId, hotelInfo, oldKey2);
            }
            catch (Exception ex)
            {
                // The failure is logged; res stays 0, so the method returns false.
                LoadConfig.Log.Error(ex.Message ?? "");
            }

            LoadConfig.Log.Information(string.Format("результат CheckModuleLicence = {0}", res));
            // Only a native result of exactly 1 counts as licensed.
            return res == 1;
        }
    }
}
