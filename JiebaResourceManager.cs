/*
 * Makes sure the jieba dictionary and model files exist in a Resources folder under the
 * application base directory before their path is handed out. The first read of ResourcePath or
 * call to EnsureInitialized runs a one-time check under a lock. If the folder or any required file
 * is missing, every matching embedded resource of this assembly is written out. The folder path is
 * then stored for later reads.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Jieba资源文件管理器
/// </summary>
public static class JiebaResourceManager
{
    /// <summary>
    /// Set only after InitializeResources returns normally. If it throws, the flag stays false and
    /// the next call tries again.
    /// </summary>
    private static bool _initialized = false;
    private static readonly object _lock = new object();
    private static string _resourcePath = null;
    /// <summary>
    /// These names drive three steps: the existence check, the filter on embedded resources, and
    /// the output file names.
    /// </summary>
    private static readonly string[] _requiredFiles = new[]
    {
        "char_state_tab.json",
        "cn_synonym.txt",
        "dict.txt",
        "pos_prob_emit.json", 
        "pos_prob_start.json",
        "pos_prob_trans.json",
        "prob_emit.json",
        "prob_trans.json",
        "stopwords.txt"
    };

    /// <summary>
    /// 获取资源路径（确保已初始化）
    /// </summary>
    public static string ResourcePath
    {
        get
        {
            // Reading the path triggers initialization, so callers never see the null starting
            // value once it succeeds.
            EnsureInitialized();
            return _resourcePath;
        }
    }

    /// <summary>
    /// 确保资源已初始化
    /// </summary>
    public static void EnsureInitialized()
    {
        if (!_initialized)
        {
            lock (_lock)
            {
                // Checked again inside the lock so that threads which queued behind the first one
                // do not repeat the extraction.
                if (!_initialized)
                {
                    InitializeResources();
                    _initialized = true;
                }
            }
        }
    }

    /// <summary>
    /// 初始化jieba资源文件
    /// </summary>
    private static void InitializeResources()
    {
        // 设置资源目录为程序根目录下的resources文件夹
        string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        string resourceDir = Path.Combine(baseDirectory, "Resources");
        
        // 如果resources文件夹不存在，创建它
        bool needExtraction = false;
        // A freshly created folder is known to be empty, so the per-file check is skipped and
        // extraction is forced.
        if (!Directory.Exists(resourceDir))
        {
            Console.WriteLine("资源目录不存在，正在创建: " + resourceDir);
            Directory.CreateDirectory(resourceDir);
            needExtraction = true;
        }
        
        // 检查必要的文件是否存在
        if (!needExtraction)
        {
            // Stops at the first missing file; any gap triggers extraction of the full set, not
            // just the missing files.
            foreach (var file in _requiredFiles)
            {
                string filePath = Path.Combine(resourceDir, file);
                if (!File.Exists(filePath))
                {
                    Console.WriteLine("缺少jieba资源文件: " + file);
                    needExtraction = true;
                    break;
                }
            }
        }
        
        // 如果需要提取资源文件
        if (needExtraction)
        {
            ExtractResources(resourceDir);
        }
        else
        {
            Console.WriteLine("jieba资源文件已存在，无需提取");
        }

        // 设置分词器的资源路径
        _resourcePath = resourceDir;
        Console.WriteLine("jieba资源目录: " + _resourcePath);
    }

    /// <summary>
    /// 从嵌入资源中提取jieba资源文件
    /// </summary>
    private static void ExtractResources(string outputDir)
    {
        // 获取当前程序集
        var assembly = Assembly.GetExecutingAssembly();
        var resourceNames = assembly.GetManifestResourceNames();
        
        // 找到所有jieba资源文件
        var jiebaResources = new List<string>();
        foreach (var resourceName in resourceNames)
        {
            // A resource must sit under a ".Resources." namespace segment and end with a required
            // name. For example, "App.Resources.dict.txt" qualifies.
            if (resourceName.Contains(".Resources.") && 
                _requiredFiles.Any(file => resourceName.EndsWith(file, StringComparison.OrdinalIgnoreCase)))
            {
                jiebaResources.Add(resourceName);
            }
        }
        
        // Only a total absence of matches is fatal. Finding fewer than all nine files proceeds
        // without error.
        if (jiebaResources.Count == 0)
        {
            throw new InvalidOperationException("找不到嵌入的jieba资源文件");
        }
        
        Console.WriteLine($"找到{jiebaResources.Count}个jieba嵌入资源，正在提取...");
        
        // 提取每个资源文件
        foreach (var resourceName in jiebaResources)
        {
            string fileName = GetResourceFileName(resourceName);
            string outputPath = Path.Combine(outputDir, fileName);
            
            try
            {
                // File.Create overwrites any existing file of that name, so a re-extraction
                // refreshes files that are already present.
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                using (var fileStream = File.Create(outputPath))
                {
                    if (stream == null)
                    {
                        Console.WriteLine("无法加载资源: " + resourceName);
                        continue;
                    }
                    
                    stream.CopyTo(fileStream);
                }
                
                Console.WriteLine("已提取: " + fileName);
            }
            catch (Exception ex)
            {
                // A single failed file is logged and skipped, so initialization can still complete
                // with that file absent.
                Console.WriteLine("提取资源 " + resourceName + " 失败: " + ex.Message);
            }
        }
    }
    
    /// <summary>
    /// 获取资源文件名
    /// </summary>
    private static string GetResourceFileName(string resourceName)
    {
        // Returns the required name that ends the resource name, with the list's own casing.
        // Otherwise it returns the text after the last dot, so "a.b.txt" gives "txt".
        foreach (var file in _requiredFiles)
        {
            if (resourceName.EndsWith(file, StringComparison.OrdinalIgnoreCase))
            {
                return file;
            }
        }
        
        // 默认取最后一部分作为文件名
        return resourceName.Substring(resourceName.LastIndexOf('.') + 1);
    }
} 
