/*
 * Paths start at the executable's folder, and Main blocks on stdin while the server's background
 * threads serve.
 */
using System;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// 启动服务器替身（端口取自 Assets/config.json），打印就绪行；stdin 关闭或输入 quit 时停止。
    /// </summary>
    public static class Program
    {
        private class Config
        {
            public int Server_Port { get; set; }
            public int Room_Port { get; set; }
        }

        public static void Main(string[] args)
        {
            string dir = AppContext.BaseDirectory;
            Config cfg = JsonSerializer.Deserialize<Config>(File.ReadAllText(Path.Combine(dir, "Assets", "config.json")),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            Server server = new Server();
            server.Start(cfg.Server_Port, cfg.Room_Port, Path.Combine(dir, "Data"));
            Console.WriteLine("GameServer ready: tcp 127.0.0.1:" + cfg.Server_Port + ", udp 127.0.0.1:" + cfg.Room_Port);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
            }
            server.Stop();
            Console.WriteLine("GameServer stopped");
        }
    }
}
