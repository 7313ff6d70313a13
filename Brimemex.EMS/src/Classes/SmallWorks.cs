/*
 * Declares SmallWorks, an internal class with no members.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Classes;
using System.Data.Entity;
using RestSharp;
using Newtonsoft.Json;
using SharpKml.Base;
using SharpKml.Dom;
using System.Security.Cryptography;

namespace Brimemex.EMS.Classes
{
    class SmallWorks
    {
    }
}
