using EscritorGpt.Core;
using EscritorGpt.GUI;
using EscritorGpt.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OpenAI_API;
using OpenAI_API.Chat;
using OpenAI_API.Images;
using OpenAI_API.Models;
using System.Drawing.Drawing2D;
using System.Net.NetworkInformation;
using LicenseContext = OfficeOpenXml.LicenseContext;

namespace makaleAiBot;

public partial class Form1 : Form
{

}
