/*
 * Sends scanner data to a remote HMA service over HTTP. The constructor builds a RestSharp client
 * from the configured host, login and token with basic authentication. SendToHMA serializes the
 * scan to JSON, posts it to /scan and logs the result. Any exception is written to the error log
 * instead of being thrown.
 */
using JalroRia.ALS;
using JalroRia.Model;
using System;
using System.Net;
using RestSharp;
using RestSharp.Authenticators;

namespace JalroRia.Controller
{
    public class EcviAdpter : IHMASystem
    {
        
        RestClient client;
        public EcviAdpter()
        {
            if (client is null)
            {
                // This is a process-wide setting, so it also applies to other connections the
                // process opens through ServicePointManager.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                client = new RestClient(LoadConfig.GetEcviHostUri());
                client.Authenticator = new HttpBasicAuthenticator(LoadConfig.GetEcviLogin(), LoadConfig.GetEcviToken());
            }

        }

        public void SendToHMA(ScanerData scanerData)
        {
            try
            {
                // An empty host URI means export is switched off, so no request is built.
                if (string.IsNullOrEmpty(LoadConfig.GetEcviHostUri()))
                {
                    LoadConfig.Log.Debug("Выгрузка в HMA не задана, данные не будут отправлены!");
                    return;
                }

                RestRequest request = new RestRequest("/scan", Method.POST) { RequestFormat = DataFormat.Json };
                request.AddHeader("Accept", "application/json");
                string json = ScanerData.ToJsonLog(scanerData);
                request.AddJsonBody(json);

                // The URL and full JSON body are logged only when the configured log-on code
                // equals "007".
                if (LoadConfig.GetLogOnCode().Equals("007"))
                {
                    LoadConfig.Log.Debug("Отправляем запрос: {@Url}", client.BaseUrl);
                    LoadConfig.Log.Debug(Environment.NewLine + json);
                }
                var response = client.Execute(request);

                // Only 200 counts as success, so a 201 or 204 reply is logged as an error.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    LoadConfig.Log.Debug("Данные успешно отправлены!!!");
                }
                else
                {
                    LoadConfig.Log.Error("Не удалось выгрузить данные! Получен код ответа: {R}", response.StatusCode);
                }

                LoadConfig.Log.Debug(response?.Content);

            }
            catch (Exception ex)
            {
                LoadConfig.Log.Error(ex, "Сбой при попытке отправить данные!");
            }
        }
    }
}
