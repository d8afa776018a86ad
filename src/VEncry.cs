/*
 * Reversibly transforms byte arrays: encryption prefixes a four-byte little-endian header built
 * from head_, then adds 5 to payload bytes at even positions and 7 to those at odd ones;
 * decryption checks that header, drops it and subtracts the same amounts. IsEncry gates both
 * directions, so neither step is applied twice. Encry and Decry handle the single path from_ into
 * to_, while HandleAll walks a directory and writes each transformed file under to_ at its
 * relative path.
 */
using UnityEngine;
using System;
using System.IO;

public class VEncry : MonoBehaviour
{
    public int head_ = 89757;

    public string from_;
    public string to_;
    public bool encryAllLuas_;
    public bool decryAllLuas_;

    /// <summary>
    /// Least significant byte first, so 258 becomes {2, 1, 0, 0}; bytesToInt(intToBytes(x), 0)
    /// gives back x.
    /// </summary>
    public static byte[] intToBytes(int value)
    {
        byte[] src = new byte[4];
        src[3] = (byte)((value >> 24) & 0xFF);
        src[2] = (byte)((value >> 16) & 0xFF);
        src[1] = (byte)((value >> 8) & 0xFF);
        src[0] = (byte)(value & 0xFF);

        return src;
    }

    public static int bytesToInt(byte[] src, int offset)
    {
        int value = (int)((src[offset] & 0xFF)
                | ((src[offset + 1] & 0xFF) << 8)
                | ((src[offset + 2] & 0xFF) << 16)
                | ((src[offset + 3] & 0xFF) << 24));
        return value;
    }

    public static byte[] _Encry(byte[] data, int head)
    {
        // Data that already starts with the header yields null, which HandleAll's callback skips.
        if (IsEncry(data, head))
        {
            Debug.LogError("已是加密文件，无需重复加密");
            return null;
        }

        int len = data.Length + 4;
        byte[] newBys = new byte[len];

        byte[] headBys = VEncry.intToBytes(head);
        for (int i = 0; i < 4; ++i)
        {
            newBys[i] = headBys[i];
        }

        int count = data.Length;
        for (int i = 0; i < count; ++i)
        {
            int index = i + 4;
            newBys[index] = data[i];

            // Parity counts from the payload start, so _Decry uses the same i. Byte addition
            // wraps: 253 + 5 stores 2, and 2 - 5 in _Decry wraps back to 253.
            if (i % 2 == 0)
            {
                newBys[index] += 5;
            }
            else
            {
                newBys[index] += 7;
            }
        }

        return newBys;
    }
    public static byte[] _Decry(byte[] data, int head)
    {
        if (!IsEncry(data, head))
        {
            Debug.LogError("无法解密，该文件未加密");
            return null;
        }

        int len = data.Length - 4;
        byte[] newBys = new byte[len];

        int len2 = newBys.Length;
        for (int i = 0; i < len2; ++i)
        {
            int index = i + 4;
            newBys[i] = data[index];

            if (i % 2 == 0)
            {
                newBys[i] -= 5;
            }
            else
            {
                newBys[i] -= 7;
            }
        }

        return newBys;
    }
    /// <summary>
    /// Reads the first four bytes little-endian and compares them with head, so data needs at least
    /// four bytes. A plain file whose first bytes happen to equal the header counts as encrypted.
    /// </summary>
    public static bool IsEncry(byte[] data, int head)
    {
        byte[] headBys = new byte[4];
        int len = headBys.Length;
        for (int i = 0; i < len; ++i)
        {
            headBys[i] = data[i];
        }

        int h = VEncry.bytesToInt(headBys, 0);

        bool ret = h == head;
        return ret;
    }


    public void Encry()
    {
        byte[] data = LocalDBMgr.ReadBytes_Stream(from_);
        byte[] newBys = VEncry._Encry(data, head_);
        LocalDBMgr.ForceCopyFile_Stream(newBys, to_);
        
        Debug.LogError("done!! paht is " + to_);
    }

    public void Decry()
    {
        byte[] data = LocalDBMgr.ReadBytes_Stream(from_);
        byte[] newBys = VEncry._Decry(data, head_);
        LocalDBMgr.ForceCopyFile_Stream(newBys, to_);
    }

    /// <summary>
    /// With encryAllLuas_ set, encryption reads the editor script root and writes to the LuaScripts
    /// folder; decryAllLuas_ points both paths at that folder, so decryption overwrites in place.
    /// Otherwise the current from_ and to_ are used.
    /// </summary>
    public void HandleAll(bool encry)
    {
        if (encry && encryAllLuas_)
        {
            from_ = obterix.VLuaMgr.ScriptRootPath_Editor;
            to_ = string.Format("{0}/{1}", LocalDBMgr.EncryRoot, "LuaScripts");
        }
        else if (!encry && decryAllLuas_)
        {
            from_ = string.Format("{0}/{1}", LocalDBMgr.EncryRoot, "LuaScripts");
            to_ = from_;
        }

        bool isDir2 = Directory.Exists(from_);
        if (!isDir2)
            return;

        bool isFile = File.Exists(to_);
        bool isDir = Directory.Exists(to_);
        // Continues only if to_ is an existing directory or does not exist at all; an existing
        // file at to_ ends the run.
        if (!(isDir || (!isFile && !isDir)))
            return;


        // Receives each file's path relative to from_ and its bytes; a null result leaves that
        // file unwritten.
        System.Action<string, byte[]> callBack = (string relativePath, byte[] data) =>
        {
            Debug.LogError("relativePath - " + relativePath);
            byte[] newBys = null;
            if (encry)
            {
                newBys = VEncry._Encry(data, head_);
            }
            else
            {
                newBys = VEncry._Decry(data, head_);
            }

            if (newBys != null)
            {
                LocalDBMgr.ForceCopyFile_Stream(newBys, string.Format("{0}/{1}", to_, relativePath));
            }
        };
        GenHotfixConf.SearchEachFile_Editor(from_, from_, callBack);
    }

    /// <summary>
    /// Only logs whether from_ exists as a file and as a directory; nothing is read or written.
    /// </summary>
    public void DecryAll()
    {
        Debug.LogError(File.Exists(from_) + " - " + Directory.Exists(from_));
    }
}
