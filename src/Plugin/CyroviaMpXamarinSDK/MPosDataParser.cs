/*
 * Sorts incoming bytes into a status queue and a data queue and raises a callback for each. On the
 * detection path, bytes pass through a four-step matcher where each position accepts its own fixed
 * set of values. A full four-byte match is copied to _statusQueue and reported through the status
 * event. Every byte that breaks a match, together with the bytes held for it, goes to _dataQueue
 * in arrival order. Matcher state lives in instance fields, so a record split across two calls is
 * still recognized, and both callbacks receive _DeviceId.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WinRT;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal class MPosDataParser
    {
        /// <summary>
        /// Completed status records, four bytes each, exposed through public getters and filled
        /// here only by dataEnqueue.
        /// </summary>
        public Queue<byte> _statusQueue { get; private set; } = new Queue<byte>();
        public Queue<byte> _dataQueue { get; private set; } = new Queue<byte>();
        /// <summary>
        /// Staging for bytes released in one loop step; drained into _dataQueue at the end of that
        /// same step.
        /// </summary>
        protected Queue<byte> _tempDataQueue { get; set; } = new Queue<byte>();

        /// <summary>
        /// Passed unchanged to both callbacks; stays -1 unless a derived class assigns it.
        /// </summary>
        protected int _DeviceId = -1;

        protected event Action<int> _StatusDataEnQueueEvent = null;
        protected readonly static object _Locker = new object();
        protected event Action<int> _NormalDataEnQueueEvent = null;

        /// <summary>
        /// _statusIdxToCompare is the matcher position, reaching 4 only at the moment a record
        /// completes, and _tempDataIdx counts bytes held in _dbASBTemp; both advance together on
        /// each match.
        /// </summary>
        protected int _statusIdxToCompare = 0;
        protected int _tempDataIdx = 0;
        /// <summary>
        /// Counts down while a match is partial; reaching zero drops the match position.
        /// </summary>
        protected int _nRepeatCount = 4;

        /// <summary>
        /// _dbASBSave collects the record for _statusQueue, while _dbASBTemp holds the same bytes
        /// so they can be released as data if the match fails.
        /// </summary>
        protected byte[] _dbASBSave = new byte[4];
        protected byte[] _dbASBTemp = new byte[8];

        public MPosDataParser(Action<int> statusDataEvent = null, Action<int> normalDataEvent = null)
        {
            MPosDebug.WriteLine("MPosDataParser MPosDataParser : constructor");
            // Adding a null delegate leaves the event empty, and the ?.Invoke calls then do
            // nothing.
            _StatusDataEnQueueEvent += statusDataEvent;
            _NormalDataEnQueueEvent += normalDataEvent;
        }

        protected bool is1stASB(byte dbData)
        {
            if (dbData == 0x14 || dbData == 0x5C || dbData == 0x3C || dbData == 0x1C
                            || dbData == 0x10 || dbData == 0x58 || dbData == 0x38 || dbData == 0x18
                            || dbData == 0x30 || dbData == 0x34 || dbData == 0x54) return true;

            return false;
        }
        protected bool is2ndASB(byte dbData)
        {
            if (dbData == 0x00 || dbData == 0x20 || dbData == 0x40 || dbData == 0x60
                            || dbData == 0x02 || dbData == 0x08 || dbData == 0x04 || dbData == 0x01) return true;

            return false;
        }
        protected bool is3rdASB(byte dbData)
        {
            if (dbData == 0x00 || dbData == 0x03 || dbData == 0x0C || dbData == 0x0F
                            || dbData == 0x80) return true;

            return false;
        }
        protected bool is4thASB(byte dbData)
        {
            if (dbData == 0x0F || dbData == 0x4F || dbData == 0x00) return true;

            return false;
        }
        /// <summary>
        /// Tests a byte against the accepted set for position np; np outside 0 to 3 matches
        /// nothing. For example 0x14, 0x00, 0x03, 0x0F pass positions 0 through 3 in turn.
        /// </summary>
        protected bool compareASB(byte dbByte, int np)
        {
            switch (np)
            {
                case 0: return is1stASB(dbByte);
                case 1: return is2ndASB(dbByte);
                case 2: return is3rdASB(dbByte);
                case 3: return is4thASB(dbByte);
                default: return false;
            }
        }

        /// <summary>
        /// Callers must pass a non-null array: the null check only guards the log line, and both
        /// paths read the array's length or items.
        /// </summary>
        public virtual void dataEnqueue(byte[] readByteArray, Boolean isNormalData = false)
        {
            int wPt = 0;

            if (readByteArray != null) MPosDebug.WriteLine("MPosDataParser dataEnqueue : readByteArray.Length = " + readByteArray.Length.ToString());

            if (isNormalData == false)
            {
                while (wPt < readByteArray.Length)
                {
                    // 감압지 상태 프로토콜 인식
                    if (compareASB(readByteArray[wPt], _statusIdxToCompare))
                    {
                        // A match stores the byte in both buffers and advances the read pointer
                        // and the matcher position.
                        _dbASBSave[_statusIdxToCompare++] = readByteArray[wPt];
                        _dbASBTemp[_tempDataIdx++] = readByteArray[wPt];
                        wPt++;

                        MPosDebug.WriteLine("MPosDataParser dataEnqueue : (1) _tempDataIdx = " + _tempDataIdx.ToString() + ", _statusIdxToCompare = " + _statusIdxToCompare.ToString());
                    }
                    else
                    {
                        // _statusIdxToCompare > 0 이고, 맞지 않으면 패탤로 처리
                        if (_statusIdxToCompare > 0)
                        {
                            // A mismatch after a partial match releases the held bytes as data and
                            // resets; continue leaves wPt unchanged, so the same byte is tested
                            // again at position 0. For 0x14 then 0x99, 0x14 goes to data, then
                            // 0x99 fails position 0 and goes to data too.
                            for (int i = 0; i < _tempDataIdx; i++)
                            {
                                MPosDebug.WriteLine("MPosDataParser dataEnqueue : (1) ic = " + i.ToString());
                                _tempDataQueue.Enqueue(_dbASBTemp[i]);
                            }
                            _statusIdxToCompare = 0;
                            _tempDataIdx = 0;
                            _nRepeatCount = 4;

                            MPosDebug.WriteLine("MPosDataParser dataEnqueue : continue ");
                            continue;
                        }
                        else
                        {
                            MPosDebug.WriteLine("MPosDataParser dataEnqueue : _tempDataQueue.Enqueue, readByteArray[" + wPt.ToString() + "] = " + readByteArray[wPt].ToString("X2"));
                            _tempDataQueue.Enqueue(readByteArray[wPt++]);
                        }
                    }

                    // 감압지 상태 리스트를 인식했는데, 리스트 포맷과 갯수가 틀린경우 패탤로 처리
                    if (_statusIdxToCompare > 0 && _statusIdxToCompare != _tempDataIdx)
                    {
                        // The held count should equal the matched position; when they differ, the
                        // held bytes are released as data and the matcher restarts.
                        MPosDebug.WriteLine("MPosDataParser dataEnqueue : (2) _tempDataIdx = " + _tempDataIdx.ToString() + ", _statusIdxToCompare = " + _statusIdxToCompare.ToString());
                        for (int i = 0; i < _tempDataIdx; i++)
                        {
                            MPosDebug.WriteLine("MPosDataParser dataEnqueue : (2) ic = " + i.ToString());
                            _tempDataQueue.Enqueue(_dbASBTemp[i]);
                        }
                        _statusIdxToCompare = 0;
                        _tempDataIdx = 0;
                        _nRepeatCount = 4;
                    }
                    // 감압지 상태 리스트를 인식한 경우
                    if (_statusIdxToCompare == 4)
                    {
                        MPosDebug.WriteLine("MPosDataParser dataEnqueue : _statusIdxToCompare = 4");
                        _tempDataIdx = 0;
                        _nRepeatCount = 4;
                        _statusIdxToCompare = 0;
                        // A queue over 12 bytes is emptied before the new four are appended, so
                        // unread records are discarded instead of accumulating.
                        if (_statusQueue.Count > 12) { MPosDebug.WriteLine("MPosDataParser dataEnqueue : _statusQueue.clear()"); _statusQueue.Clear(); }

                        for (int i = 0; i < 4; i++)
                        {
                            MPosDebug.WriteLine("MPosDataParser dataEnqueue : (3) ic = " + i.ToString());
                            _statusQueue.Enqueue(_dbASBSave[i]);
                        }
                        string hexaString = _dbASBSave.Select(d => d.ToString("X2")).Aggregate((current, next) => current + " " + next);

                        MPosDebug.WriteLine("MPosDataParser dataEnqueue : _statusQueue Count = " + _statusQueue.Count.ToString() + ", hexaString = " + hexaString);
                        // Fired once per complete record inside the loop, so one call can raise it
                        // several times.
                        _StatusDataEnQueueEvent?.Invoke(_DeviceId);
                    }
                    // 감압지 인식 프로고렬 4bytes지만, ISSC, MSP430 6bytes 전송하는 사례있어 처리
                    if (_statusIdxToCompare > 0)
                    {
                        MPosDebug.WriteLine("MPosDataParser dataEnqueue : _statusIdxToCompare != 0,  _nRepeatCount = " + _nRepeatCount.ToString());
                        // Runs only while a match is partial; each step spends one count, and at
                        // zero the position is reset to start over.
                        if (_nRepeatCount == 0) { _statusIdxToCompare = 0; _nRepeatCount = 4; }
                        else _nRepeatCount--;
                    }

                    while (_tempDataQueue.Count > 0)  // 데이터 프로토콜만 감안지 데이터 프로토콜과 섞이지 않고 인식가능
                        _dataQueue.Enqueue(_tempDataQueue.Dequeue());
                    _tempDataQueue.Clear();
                }

                MPosDebug.WriteLine("MPosDataParser dataEnqueue : _dataQueue.Count = " + _dataQueue.Count.ToString() + " _statusQueue.Count = " + _statusQueue.Count.ToString());

                // Fires only if the data queue holds bytes, which may include ones left unread
                // from earlier calls; bytes still held by a partial match are not yet in it.
                if (_dataQueue.Count > 0)
                {
                    {
                        _NormalDataEnQueueEvent?.Invoke(_DeviceId);
                    }
                }
            }
            else
            {
                // This path skips the matcher, and the event fires even for an empty array.
                foreach (byte dbData in readByteArray) _dataQueue.Enqueue(dbData);
                _NormalDataEnQueueEvent?.Invoke(_DeviceId);
            }
        }
    }
}
