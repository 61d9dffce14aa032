/*
 * Reads JSON files into typed objects with System.Text.Json and writes objects with
 * Newtonsoft.Json, so reading and writing use different serializers and naming rules. Both readers
 * take a file path and return null when the file holds a JSON null literal.
 */
#nullable enable
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Packing.lib
{
    public class JsonFileReader
    {
        // System.Text.Json

        public static async Task<T?> ReadAsync<T>(string filePath)
        {
            using FileStream stream = File.OpenRead(filePath);
            return await System.Text.Json.JsonSerializer.DeserializeAsync<T>(stream);
        }


        public static T? Read<T>(string filePath)
        {
            string jsonString = File.ReadAllText(filePath);
            return System.Text.Json.JsonSerializer.Deserialize<T>(jsonString);
        }

        // Newtonsoft.Json

        public static void Save<T>(T item, string filePath)
        {
            // Properties holding null are left out of the written JSON rather than written as
            // null.
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string jsonString = JsonConvert.SerializeObject(item, setting);
            File.WriteAllText(filePath, jsonString);
        }
    }
}
