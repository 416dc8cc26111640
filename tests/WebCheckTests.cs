/*
 * Starts the built WebCheck.exe under mono as a new process for each call and checks its exit
 * code. For /SET it also reads back the values it stored in mono's file-based per-user registry.
 * Run passes a fixed argument list that varies only in the command, user name, password and pdc.
 * Stored parses the values.xml that mono keeps under HOME.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

// 呼び出し元のプログラムと同じく、ビルドした WebCheck.exe を mono で別プロセスとして起動する。
// HOME は新しい一時フォルダ (mono は HKCU を $HOME/.mono/registry に置く)、メッセージフラグは 0。
public class WebCheckTests
{
    // ProgramCode 100 の成功コードは (100/3 + 100/7 + 128) % 127 + 1 = 49、失敗は -49 (Linux では 207)
    const int Success = 49;
    /// <summary>
    /// Linux keeps only the low 8 bits of an exit status, so -49 becomes -49 + 256 = 207.
    /// </summary>
    const int Failure = 256 - 49;

    /// <summary>
    /// xUnit builds a new instance for each Fact, so each test starts with its own empty registry.
    /// </summary>
    readonly string home = Directory.CreateTempSubdirectory("webcheck").FullName;

    int Run(string command, string userName, string userPass, int pdc)
    {
        // The build configuration comes from the test output path. For example,
        // .../bin/Debug/net8.0/ gives "Debug" and resolves to src/bin/Debug/net48/WebCheck.exe.
        string exe = Path.Combine(AppContext.BaseDirectory, "../../../../src/bin",
            new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net48/WebCheck.exe");
        var psi = new ProcessStartInfo("mono") { WorkingDirectory = home };
        // The order is fixed: command, program code 100, three fixed values, user name, user ID,
        // password, pdc, then message flag 0.
        foreach (string a in new[] { exe, command, "100", "S001", "1", "WENK4", userName, "U01", userPass, pdc.ToString(), "0" })
        {
            psi.ArgumentList.Add(a);
        }
        psi.Environment["HOME"] = home;
        using var p = Process.Start(psi)!;
        p.WaitForExit();
        return p.ExitCode;
    }

    string Stored(string name) =>
        XDocument.Load(Path.Combine(home, ".mono/registry/CurrentUser/software/aec applications/aeclicense/values.xml"))
            .Root!.Elements("value").Single(v => (string)v.Attribute("name")! == name).Value;

    [Fact]
    public void Set_StoresUserAndPasswordHash()
    {
        Assert.Equal(Success, Run("/SET", "taro", "secret", 0));
        Assert.Equal("taro", Stored("NAME"));
        Assert.Equal("U01", Stored("UID"));
        // pdc 0 was passed, but "6" is expected as the stored value.
        Assert.Equal("6", Stored("PDC"));
        Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", Stored("PKEY"));
    }

    [Fact]
    public void Set_WithStarsForPassword_KeepsStoredKey()
    {
        Run("/SET", "taro", "secret", 0);
        // Six stars as the password update NAME but leave the PKEY from the earlier run in place.
        Assert.Equal(Success, Run("/SET", "jiro", "******", 6));
        Assert.Equal("jiro", Stored("NAME"));
        Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", Stored("PKEY"));
    }

    [Fact]
    public void LicenceServerCommands_AreRefused()
    {
        foreach (string command in new[] { "/IN", "/CHK", "/OUT", "/YMD" })
        {
            Assert.Equal(Failure, Run(command, "taro", "secret", 6));
        }
        // Refused commands must not write exdmsg.txt into the working directory.
        Assert.False(File.Exists(Path.Combine(home, "exdmsg.txt")));
    }

    [Fact]
    public void UnknownCommand_ExitsZero()
    {
        Assert.Equal(0, Run("/XYZ", "taro", "secret", 6));
    }
}
