/*
 * Wraps HTTP GET calls to a web API for account status and for ranking pages, sharing one
 * HttpClient with a 15-second timeout and a default header set once in the static constructor.
 * Each call builds its URL by string concatenation and rejects any body that does not begin with
 * an expected prefix. It then deserializes an ApiBaseResponse envelope with Newtonsoft.Json and
 * returns Data only when Status equals an expected value. FetchStatus swallows every failure and
 * returns null, while FetchRanking shows each failure in a WPF message box before returning null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using MuLauncher.Models;

namespace Hashing {
    public static class ApiClient {
        private static readonly HttpClient httpClient;
        static ApiClient() {
            httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            // The header is added once, so every request sent through this shared client carries
            // it.
            httpClient.DefaultRequestHeaders.Add(da.LocalizedStrings.bp(), da.LocalizedStrings.bQ());
        }

        public static async Task<StatusData> FetchStatus(string baseUrl, string account, string authKey) {
            try {
                // Account and key are appended without URL encoding, so characters such as & or
                // spaces in them change the query string.
                string url = baseUrl + da.LocalizedStrings.cW() + account + da.LocalizedStrings.cw() + authKey;
                string response = await httpClient.GetStringAsync(url);
                // This prefix check runs before deserializing, so a body of another kind returns
                // null without reaching the JSON parser.
                if (!response.TrimStart().StartsWith(da.LocalizedStrings.bT())) {
                    return null;
                }
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiBaseResponse<StatusData>>(response);
                if (result != null && result.Status == da.LocalizedStrings.cX()) {
                    return result.Data;
                }
            } catch {
            }
            return null;
        }

        public static async Task<List<RankingData>> FetchRanking(string baseUrl, string serverName, string rankType, string page) {
            try {
                // When the trimmed rankType starts with the value from cx(), it is used as the
                // whole URL, and baseUrl, serverName and page are ignored.
                string url = rankType.Trim().StartsWith(da.LocalizedStrings.cx()) ? rankType.Trim() : (baseUrl + da.LocalizedStrings.cW() + serverName + da.LocalizedStrings.cY() + rankType.Trim() + da.LocalizedStrings.cy() + page);
                string response = await httpClient.GetStringAsync(url);
                if (!response.TrimStart().StartsWith(da.LocalizedStrings.bT())) {
                    // Only the first 150 characters of an unexpected body are shown, followed by a
                    // suffix, so a long page cannot flood the box.
                    MessageBox.Show(da.LocalizedStrings.cZ() + (response.Length > 150 ? response.Substring(0, 150) + da.LocalizedStrings.cK() : response), da.LocalizedStrings.cz(), MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiBaseResponse<List<RankingData>>>(response);
                if (result != null) {
                    if (result.Status == da.LocalizedStrings.cX()) {
                        return result.Data;
                    } else {
                        MessageBox.Show(da.LocalizedStrings.DA() + result.Message, da.LocalizedStrings.Da(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            } catch (Exception ex) {
                MessageBox.Show(da.LocalizedStrings.DB() + ex.Message, da.LocalizedStrings.Db(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }
    }
}
