/*
 * Byte-backed enums for dropdown keys, dropdown types and geo entities; every member has an
 * explicit value, so the stored numbers stay fixed.
 */
using System.Windows.Forms;
using Brimemex.Core.Entities;
using RestSharp;


namespace Brimemex.Core.Classes
{
    public enum DropdownKeys : byte
    {
        ParentKey = 0,
        RootKey = 1
    }
    public enum DropdownTypes : byte
    {
        Freestyle_Text = 0,
        Affiliate = 1,
        Contact = 2
    }



    public enum GeoEntity : byte
    {
        Geolocation = 0,
        Geofence = 1
    }



}
