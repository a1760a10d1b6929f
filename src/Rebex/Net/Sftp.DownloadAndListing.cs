/*
 * Implements the SFTP session's download, rename, listing and file-delete operations. Each method
 * first runs uzjzu and captures the channel hmrxj under sessionLock, normalizes the path there,
 * and then talks to the server outside the lock. The download, listing and name methods create and
 * register an OperationState in runningOperations when none is passed, and unregister it when they
 * finish. The download keeps several read requests in flight and reads their replies in FIFO
 * order, shrinking the pipeline when replies come back short. The three listing methods use jagmf
 * to open a directory handle and zbwtg to filter each item. SocketException and SshException are
 * rethrown through ijwlk and rsgvi; any other exception is passed to hfxze and rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Security;
using Rebex.Net;
using Rebex.Utils;
using Rebex;
using draralor;
using String = System.String;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Net {
  public partial class Sftp : Rebex.Net.NetworkSession, Rebex.Net.IFtp, System.IDisposable {

    #region internal methods

    /// <param name="operation">Operation context in which the method is called.</param>
    /// <param name="remotePath">Remote file path.</param>
    /// <param name="destination">Destination stream to which the data will be written.</param>
    /// <param name="remoteOffset">The position from which the file content is copied.</param>
    /// <param name="count">
    /// The number of bytes to copy, or -1 if file should be copied to the end.
    /// </param>
    /// <param name="progress">Transfer information.</param>
    private long xydkw(OperationState operation, String remotePath, System.IO.Stream destination, 
      long remoteOffset, long count, draralor.iifoc progress) {
      // Bytes actually returned by the server. This count goes into the abort and
      // protocol-violation exceptions, and on success it is added to progress.jqwjw.
      long transferred = 0;
      // Set only just before the return, so the outer finally updates the file counters and raises
      // FileTransferred only after a complete loop.
      bool succeeded = false;

      try {
        bool createdOperation = false;
        draralor.oqkzr channel;

        // The channel is captured under sessionLock and then used without the lock for the rest of the
        // call.
        lock (this.sessionLock) {
          this.uzjzu();

          channel = this.hmrxj;

          // An operation created here is removed again in the inner finally. The loop polls its
          // sclaa flag.
          if ((operation == null)) {
            createdOperation = true;
            operation = new OperationState(null);
            this.runningOperations.Add(operation);
          }

          remotePath = this.szdrj(remotePath);

          progress.ltboq = remotePath;
        }

        int maxQueueLength;

        // maxQueueLength is the number of read requests kept in flight. With 0, the check pending
        // < queueLength never passes, so each request is awaited before the next one is sent.
        if (!this.ytitm.DisableTransferQueue) {
          maxQueueLength = this.ytitm.DownloadQueueLength;
        }
        else {
          maxQueueLength = 0;
          this.betvz(Rebex.LogLevel.Debug, "Info", "Request queuing disabled.");
        }

        // Line-ending conversion in umvbq is enabled only when the transfer type is Ascii and the
        // server type is Unix.
        var asciiMode = ((this.iynjo == Rebex.Net.SftpTransferType.Ascii)
          && ((this.wlcwk == Rebex.Net.SftpServerType.Unix)));

        var output = new draralor.umvbq(destination, asciiMode);
        var requests = new System.Collections.Queue();
        // queueLength is the current pipeline depth. It drops to 0 after a short reply and goes
        // back to maxQueueLength after the next non-empty reply.
        int queueLength = maxQueueLength;
        // Counts short replies seen while pipelining. On the fifth, maxQueueLength is set to 0,
        // which keeps the transfer unpipelined to the end.
        int outOfSyncCount = 0;
        // Counts consecutive zero-byte replies. The ninth in a row aborts the transfer with
        // ServerProtocolViolation.
        int emptyReadCount = 0;
        long lastBytes = 0;

        int lastTick = System.Environment.TickCount;
        long reportedBytes = 0;

        draralor.stgmo openMode = (draralor.stgmo.dtbpi);
        
        if (this.ytitm.UseReadWriteModeForDownloads) {
          openMode |= draralor.stgmo.fmdzk;
        }

        // The handle is opened before the inner try, whose finally releases it with tfdbl after
        // draining any outstanding replies.
        draralor.rbkfw handle = channel.ljmdm(remotePath, openMode, true, operation);

        try {

        long totalLength = -1;
        
        // -1 stands for an unknown total. For a single transfer (rwnvj), the length is fetched from the
        // server only if glgwt is set and percentage is enabled. Otherwise the length already held
        // by progress.Item is used.
        if (progress.rwnvj) {
          if (this.glgwt) {

            if ((!this.ytitm.DisableProgressPercentage)) {

              SftpItem item = channel.ctlvc(handle, draralor.aaudo.rqkkc, false, operation);
              if ((item != null)) {
                totalLength = item.Length;

                ((draralor.kblkh) (progress.Item)).nliwa(totalLength);
              }
            }
          }
        }
        else {
          totalLength = progress.Item.Length;
        }

        // Example: a length of 1000 with offset 300 gives 700, and a count of 500 then gives 500.
        // With offset 1200 the result would be -200, which becomes -1 (unknown). A count of -1
        // leaves 700.
        if (totalLength >= 0) {
          totalLength -= remoteOffset;

          if (totalLength < 0) {
            totalLength = -1;
          }
          else if (count >= 0) {
            totalLength = System.Math.Min(totalLength, count);
          }
        }

        progress.dozuj = totalLength;
        
        if (progress.rwnvj) {
          progress.hkyty = totalLength;
          progress.fbjto = operation.TransferId;
          this.ngmoe((Rebex.IO.TransferProgressState.FileTransferring), progress, operation);
        }
        
        // Reports the start of the transfer with zero bytes and finished set to false.
        this.cnimu((Rebex.Net.SftpTransferState.Downloading), false, 0, progress, ref reportedBytes, ref lastBytes, ref lastTick, operation);
        
          long startOffset = remoteOffset;

          for (; ; ) {

            // The buffer size is re-read on every pass. When khhmg is between 1 and 1023, it caps
            // each block at khhmg * 256, so 100 gives at most 25600 bytes.
            int bufferSize = ytitm.DownloadBufferSize;

            if ((this.khhmg > 0)) {
              if (this.khhmg < 1024) {
                bufferSize = System.Math.Min(bufferSize, (this.khhmg * 256));
              }
            }

            lock (this.sessionLock) {

              // The abort flag is checked once per pass, under the lock. The thrown exception
              // carries the number of bytes received so far.
              if (operation.sclaa) {
                this.betvz(Rebex.LogLevel.Debug, "Info", "Aborting operation.");

                output.pllox = true;

                throw new Rebex.Net.SftpException("The operation was aborted.", (Rebex.Net.SftpException) null,
                  Rebex.Net.SftpExceptionStatus.OperationAborted, transferred);
              }

            }

            int blockSize;

            // remoteOffset is the offset of the next request to send, not of the bytes received.
            // Example: start 0, count 100000, buffer 32768; after three requests, offset 98304
            // leaves 1696 bytes, then 0, so no further requests are sent.
            if (count >= 0) {
              long remaining = ((startOffset + count) - remoteOffset);

              blockSize = ((int) (System.Math.Min(remaining, bufferSize)));
            }
            else {
              blockSize = bufferSize;
            }

            int pending = requests.Count;   /* current number of outstanding requests */
            
            // Requests keep being sent without waiting until pending reaches queueLength. A block
            // size of 0 means the count is fully requested, so the loop only collects replies.
            if (blockSize > 0) {
              var newRequest = new draralor.yprqf(output, remoteOffset, blockSize);

              channel.qjsbq(handle, remoteOffset, blockSize, newRequest, operation);

              requests.Enqueue(newRequest);
              pending++;

              remoteOffset += blockSize;
              
              if ((pending < queueLength)) {
                continue;
              }
            }

            bool finished = false;

            draralor.yprqf request = null;

            // Replies are consumed oldest first. gkuxe waits for the reply to the request's blojt,
            // and any error stored in haitd is thrown. A reply with no value ends the loop.
            if ((pending > 0)) {
              request = ((draralor.yprqf) (requests.Dequeue()));

              System.Nullable<int> received = channel.gkuxe(request.blojt, operation);

              if ((request.haitd != null)) {
                throw request.haitd;
              }

              if (received.HasValue) {
                blockSize = received.Value;

                // A non-empty reply resets the empty-read streak and restores the full queue
                // depth, unless maxQueueLength has already been set to 0.
                if (blockSize > 0) {
                  emptyReadCount = 0;
                  queueLength = maxQueueLength;
                }
                else {
                  emptyReadCount++;

                  if ((emptyReadCount > 8)) {
                    this.labne(Rebex.LogLevel.Debug, "Info", "Server is unable to read a block of data at offset {1}.", request.tqffh, request.yegnw);

                    output.pllox = true;

                    throw new Rebex.Net.SftpException("Unable to read file data", (Rebex.Net.SftpException) null,
                      Rebex.Net.SftpExceptionStatus.ServerProtocolViolation, transferred);
                  }
                }
              }
              else {
                blockSize = 0;

                finished = true;
              }
            }
            else {
              // Nothing pending and nothing left to request means the requested count has been
              // reached.
              finished = true;

              blockSize = 0;
            }

            transferred += blockSize;

            // Progress is reported after every reply. The last call passes finished so the final
            // state is reported.
            this.cnimu((Rebex.Net.SftpTransferState.Downloading), finished, transferred, progress, ref reportedBytes, ref lastBytes, ref lastTick, operation);

            if ((request != null)) {

              if ((request.haitd != null)) {
                throw request.haitd;
              }

              // A reply whose length differs from tqffh invalidates the offsets of the requests
              // queued after it. Those are drained and discarded, and reading resumes right after
              // the bytes actually received.
              if ((request.tqffh != blockSize)) {
                // Pipelining pauses only when the transfer is not finished and a queue is active.
                // A short reply with queueLength already 0 does not count toward outOfSyncCount.
                if ((finished == false) && (queueLength > 0)) {
                  queueLength = 0;
                  outOfSyncCount++;

                  if ((outOfSyncCount > 4)) {
                    this.betvz(Rebex.LogLevel.Debug, "Info", "Out of sync. Disabling transfer queue.");

                    maxQueueLength = 0;
                  }
                }

                // The log text treats yegnw as the request's offset. Example: a request at 0 that
                // returns 20000 bytes makes the next request start at 20000.
                remoteOffset = (request.yegnw + blockSize);

                if ((requests.Count > 0)) {
                  bool first = true;

                  this.labne(Rebex.LogLevel.Debug, "Info", "Waiting for {0} outstanding read requests to arrive.", requests.Count);
                  
                  // Only the first drained reply is checked for end of data. Data from every
                  // drained reply is ignored, but stored errors are still thrown.
                  while (requests.Count > 0) {
                    request = ((draralor.yprqf) (requests.Dequeue()));
                    System.Nullable<int> result = channel.gkuxe(request.blojt, operation);

                    if (first) {
                      if (!result.HasValue) {
                        finished = true;

                        this.cnimu((Rebex.Net.SftpTransferState.Downloading), true, transferred, progress, ref reportedBytes, ref lastBytes, ref lastTick, operation);
                      }
                    }

                    first = false;

                    if ((request.haitd != null)) {
                      throw request.haitd;
                    }
                  }
                  
                  this.betvz(Rebex.LogLevel.Debug, "Info", "Requests arrived.");
                }

                output.pllox = false;
              }
            }

            if (finished) {
              break;
            }

          } /* for (;;) */

          succeeded = true;

          return transferred;
        } finally {

          // Only an operation created by this call is removed from runningOperations. One supplied by the
          // caller stays registered.
          if (createdOperation) {
            lock (this.sessionLock) {
              this.runningOperations.Remove(operation);
            }
          }

          // Replies to requests still in flight are awaited, and their results ignored, before the
          // handle is released.
          if ((requests.Count > 0)) {

            this.labne(Rebex.LogLevel.Debug, "Info", "Waiting for {0} outstanding read requests to arrive.", requests.Count);

            while (requests.Count > 0) {
              draralor.yprqf outstanding = ((draralor.yprqf) (requests.Dequeue()));

              /* do not throw errors */
              channel.gkuxe(outstanding.blojt, operation);
            }

            this.betvz(Rebex.LogLevel.Debug, "Info", "Requests arrived.");
          }

          /* release the handle */
          channel.tfdbl(handle, true, operation);
        } /* try */
      }
      catch (System.Net.Sockets.SocketException socketError) {
        throw this.ijwlk(socketError, operation);
      }
      catch (Rebex.Net.SshException sshError) {
        throw this.rsgvi(sshError, operation);
      }
      catch (System.Exception error) {
        this.hfxze(error);

        throw;
      }
      finally {

        // Runs only after a complete transfer, and only when progress.rwnvj is set. It adds one to
        // nlufs and lkgar, adds the byte count to jqwjw, then raises FileTransferred.
        if (succeeded) {
          if (progress.rwnvj) {
            progress.nlufs = (progress.nlufs + 1);
            progress.lkgar = (progress.lkgar + 1);
            
            progress.jqwjw += transferred;

            this.ngmoe((Rebex.IO.TransferProgressState.FileTransferred), progress, operation);
          }
        }
      }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Renames a file or directory on the server.
    /// </summary>
    /// <param name="fromPath">The current path of a directory or file to rename.</param>
    /// <param name="toPath">The new name.</param>
    /// <remarks>
    /// <para>
    /// The <see cref="Rename"/> method can also be used to change the file's or
    /// directory's full path. This takes effect only if the destination path has a different
    /// directory from the source path parameter (for example, a destination of "temp\hello.txt"
    /// and a source of "tmp2\hello.txt").
    /// </para>
    /// </remarks>
    /// <exception cref="ObjectDisposedException">
    /// This instance is disposed.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// This instance is not connected to the server.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// One of the following is null: <paramref name="fromPath"/>, <paramref name="toPath"/>.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Invalid path.
    /// </exception>
    /// <exception cref="SocketException">
    /// Socket error has occurred.
    /// </exception>
    /// <exception cref="SshException">
    /// Generic SSH protocol error has occurred.
    /// </exception>
    /// <exception cref="SftpException">
    /// Command rejected by the server.
    /// </exception>
    [Rebex.Utils.AsyncMethod()]
    public void Rename(String fromPath /* fromPath */, String toPath /* toPath */) {
        // Both paths are checked with exubb before any session state is used.
        exubb(fromPath, "fromPath", uzlkm);

        exubb(toPath, "toPath", uzlkm);

        // No operation context is passed, so yplwc runs without one.
        this.yplwc(fromPath, toPath, null);
      
    }


    /// <summary>
    /// Method <b>Rename</b> implementation.
    /// </summary>
    /// <param name="fromPath">The current path and file name of the directory
    /// or file to be renamed.</param>
    /// <param name="toPath">The new path and file name for the <paramref name="fromPath"/>
    /// parameter.</param>
    /// <param name="operation">Operation context in which the method is called.</param>
    private void yplwc(String fromPath, String toPath, OperationState operation) {
      try {
        draralor.oqkzr channel;

        // Both paths are normalized with szdrj under the lock. The rename request itself is sent
        // outside it, honoring UsePosixRename.
        lock (this.sessionLock) {
          this.uzjzu();

          channel = this.hmrxj;

          fromPath = this.szdrj(fromPath);
          toPath = this.szdrj(toPath);
        }

        channel.aloll(fromPath, toPath, this.ytitm.UsePosixRename, operation);
      }
      catch (System.Net.Sockets.SocketException socketError) {
        throw this.ijwlk(socketError, operation);
      }
      catch (Rebex.Net.SshException sshError) {
        throw this.rsgvi(sshError, operation);
      }
      catch (System.Exception error) {
        this.hfxze(error);

        throw;
      }
    }



    /// <summary>
    /// Opens a remote directory. If the path denotes a file and no regular expression
    /// is specified, the <see cref="SftpItem"/> instance of the file is returned instead.
    /// </summary>
    /// <param name="channel">SFTP connection to work through.</param>
    /// <param name="remotePath">Full path to the remote file or directory.</param>
    /// <param name="itemRegex">If not null, a single file is not accepted.</param>
    /// <param name="handle">Corresponding directory handle.</param>
    /// <param name="operation">Operation context in which the method is called.</param>
    /// <returns>The file item, or null if a directory handle has been opened.</returns>
    /// <exception cref="SftpException">
    /// Requested item does not exist or is not accessible.
    /// </exception>
    private SftpItem jagmf(draralor.oqkzr channel, String remotePath, System.Text.RegularExpressions.Regex itemRegex, out draralor.rbkfw handle, OperationState operation) {
      // For a server kind value of 7, the path is first resolved through helkc unless
      // DisableRealPathWorkaround is set. A null result keeps the original path.
      var serverKind = this.exjhx;

      if ((int) (serverKind) == 7) {
        if (!this.Settings.DisableRealPathWorkaround) {
          String realPath = channel.helkc(remotePath, false, operation);

          if ((realPath != null)) {
            remotePath = realPath;
          }
        }
      }

      draralor.ikmir openError;

      // The path is tried as a directory first. On success the handle is returned and the item is
      // null.
      handle = channel.qyezr(remotePath, false, out openError, operation);

      if ((handle != null)) {
        return null;
      }

      // The single-file fallback applies only without a regex. A path that is neither an openable
      // directory nor a file fails with the error from the directory open, not the stat error.
      if ((itemRegex == null)) {
        draralor.ikmir statError;

        SftpItem item = channel.tnaqe(remotePath, true, false, false, true, draralor.aaudo.dmshf, out statError, operation);

        if ((item != null) && item.IsFile) {
          return item;
        }
      }

      throw new Rebex.Net.SftpException(openError);
    }


    /// <summary>
    /// Returns false when the listing should stop. skip tells the caller whether to leave this item
    /// out. The abort check runs only when an operation is given.
    /// </summary>
    private bool zbwtg(out bool skip, SftpItem item, String name, 
      OperationState operation, System.Text.RegularExpressions.Regex itemRegex) {
      if ((operation != null)) {
        lock (this.sessionLock) {

          if (operation.sclaa) {
            this.betvz(Rebex.LogLevel.Debug, "Info", "Aborting operation.");

            throw new Rebex.Net.SftpException("The operation was aborted.", Rebex.Net.SftpExceptionStatus.OperationAborted);
          }
        } /* lock */
      }

      this.labne(Rebex.LogLevel.Debug, "Info", "Item: {0}", name);

      // uktcc is applied before filtering, using the server kind and TreatUnknownItemsAsFiles.
      item.uktcc(this.exjhx, this.Settings.TreatUnknownItemsAsFiles);

      String itemName = item.Name;

      // The regex is matched against item.Name, not the name argument. A rejected item is skipped
      // and the listing goes on without raising the item-received event.
      if ((itemRegex != null)) {   /* name filter used */
        if (!itemRegex.IsMatch(itemName)) {   /* no match... skip */
          skip = true;

          return true;
        }
      }

      // When lonvv is set, the handler's uvlts decides skipping and ddmfk stops the listing. The
      // name argument is what the handler and the log receive, which for raw listings is the
      // formatted line.
      if (this.lonvv) {
        Rebex.Net.SftpListItemReceivedEventArgs args = new Rebex.Net.SftpListItemReceivedEventArgs(name, item, (operation.TransferId));

        this.jrjzz(args, operation);

        skip = args.uvlts;

        if (args.ddmfk) {
          return false;
        }

        return true;
      }

      skip = false;
      return true;
    }

    #region GetInfo

    internal Rebex.Net.SftpItemCollection dxcxi(String path, System.Text.RegularExpressions.Regex itemRegex, OperationState operation, draralor.iifoc progress) {
      // The caller's path, possibly null, is kept to build item paths with qngdz or etirl. The
      // normalized path is used only to open the item.
      String originalPath = path;

      bool succeeded = false;
      bool progressStarted = false;

      try {
        bool createdOperation = false;
        draralor.oqkzr channel;

        lock (this.sessionLock) {
          this.uzjzu();

          channel = this.hmrxj;

          if ((operation == null)) {
            createdOperation = true;
            operation = new OperationState(null);
            this.runningOperations.Add(operation);
          }

          // A null path lists pzwuk. Other paths go through ilzgu, unlike the szdrj used by the
          // other methods.
          if ((path == null)) {
            path = this.pzwuk;
          }
          else {
            path = this.ilzgu(path, true);
          }

          progress.ltboq = path;
        } /* lock */
        
        // When progress.rwnvj is set, the retrieval-started events are raised here. The outer
        // finally raises the matching Retrieved or Failed pair only if they were started.
        if (progress.rwnvj) {
          progressStarted = true;

          progress.fbjto = operation.TransferId;

          
          this.pyjth((Rebex.IO.TraversingState.HierarchyRetrieving), progress, operation);

          this.qfllh((SftpBatchTransferOperation.HierarchyRetrievalStarted), progress, operation);

          
          this.pyjth((Rebex.IO.TraversingState.DirectoryRetrieving), progress, operation);

          this.qfllh((SftpBatchTransferOperation.DirectoryRetrievalStarted), progress, operation);
        }

        /* List all items in the currentDir directory */

        var items = new SftpItemCollection();

        draralor.rbkfw handle;

        SftpItem item = this.jagmf(channel, path, itemRegex, out handle, operation);

        bool skip;

        // Single-file result. The return value of zbwtg is ignored because there is nothing
        // further to list. This branch unregisters the operation itself, since it returns before
        // the try whose finally would do so.
        if (handle == null) {
          if (item != null) {
            item.etirl(originalPath ?? ".", this.wlcwk);

            this.zbwtg(out skip, item, item.nrxxw, operation, null);

            if (!skip) {
              items.Add(item);

              // Only non-directories are counted in xeidv, and only positive lengths are added to
              // hkyty.
              if (progress.rwnvj) {
                if (!item.IsDirectory) {
                  progress.xeidv = (progress.xeidv + 1);

                  if (item.Length > 0L) {
                    progress.hkyty = (progress.hkyty + item.Length);
                  }
                }
              }
            }
          }

          if (createdOperation) {
            lock (this.sessionLock) {
              this.runningOperations.Remove(operation);
            }
          }

          succeeded = true;

          return items;
        }

        try {

          bool proceed = true;

          while (proceed) {

            // Each gznnd call returns one batch of entries. Null means the directory has no more
            // entries.
            SftpItem[] received = channel.gznnd(handle, operation);

            if ((received == null)) {
              break;
            }

            for (int index = 0; index < received.Length; index++) {
              item = received[index];

              // The "." and ".." entries are never returned and never reach zbwtg.
              if (item.Name == ".") {
                continue;
              }

              if (item.Name == "..") {
                continue;
              }

              item.qngdz(originalPath, this.wlcwk, this.exjhx);

              proceed = this.zbwtg(out skip, item, (item.nrxxw), operation, itemRegex);

              if (!skip) {
                // A repeated path is logged. It fails the listing with ServerProtocolViolation
                // unless SkipDuplicateItems is set, in which case the first item is kept.
                if ((items.Contains(item.Path))) {
                  this.labne(Rebex.LogLevel.Info, "Info", "Duplicate item encountered: \'{0}\'.", item.Path);

                  if ((!this.ytitm.SkipDuplicateItems)) {
                    throw new Rebex.Net.SftpException(draralor.licmh.cubxy("Duplicate item \'{0}\' encountered.", item.Name), Rebex.Net.SftpExceptionStatus.ServerProtocolViolation);
                  }
                }
                else {
                  items.Add(item);
                }

                if (progress.rwnvj) {
                  if (!item.IsDirectory) {
                    progress.xeidv = (progress.xeidv + 1);
                    if (item.Length > 0L) {
                      progress.hkyty = (progress.hkyty + item.Length);
                    }
                  }
                }
              }

              // Stopping leaves both this loop and the outer one, because proceed also controls
              // the while.
              if (proceed == false) {
                break;
              }
            }

          }

          succeeded = true;

          return items;
        }
        finally {
          // Unregisters a self-created operation and releases the directory handle on every exit
          // from the listing loop.
          if (createdOperation) {
            lock (this.sessionLock) {
              this.runningOperations.Remove(operation);
            }
          }

          /* release the handle */
          channel.tfdbl(handle, true, operation);
        }
      }
      catch (System.Net.Sockets.SocketException socketError) {
        throw this.ijwlk(socketError, operation);
      }
      catch (Rebex.Net.SshException sshError) {
        throw this.rsgvi(sshError, operation);
      }
      catch (System.Exception error) {
        this.hfxze(error);

        throw;
      }
      finally {

        // Only the listing started with progress events raises the closing events. On failure it
        // raises both Failed events so the Started events are matched.
        if (progressStarted) {

          if ((succeeded)) {
            this.pyjth((Rebex.IO.TraversingState.DirectoryRetrieved), progress, operation);

            this.qfllh((SftpBatchTransferOperation.DirectoryRetrieved), progress, operation);

            
            this.pyjth((Rebex.IO.TraversingState.HierarchyRetrieved), progress, operation);

            this.qfllh((SftpBatchTransferOperation.HierarchyRetrieved), progress, operation);
          }
          else {   /* operation has failed */
            this.qfllh((SftpBatchTransferOperation.DirectoryRetrievalFailed), progress, operation);

            this.qfllh((SftpBatchTransferOperation.HierarchyRetrievalFailed), progress, operation);
          }
        }
      } /* try */
    }

    #endregion
    #region DirList

    /// <summary>
    /// Returns one formatted text line per entry. Entries are otherwise handled like dxcxi, with
    /// the same skipping, filtering and stop rules.
    /// </summary>
    internal String[] mvhav(String path, Regex itemRegex, OperationState operation) {
      String originalPath = path;

      try {
        bool createdOperation = false;
        draralor.oqkzr channel;

        lock (this.sessionLock) {
          this.uzjzu();

          channel = this.hmrxj;

          if ((operation == null)) {
            createdOperation = true;
            operation = new OperationState(null);
            this.runningOperations.Add(operation);
          }

          // A null path lists pzwuk. Any other path is normalized with szdrj under the lock.
          if ((path == null)) {
            path = this.pzwuk;
          }
          else {
            path = this.szdrj(path);
          }
        }

        draralor.rbkfw handle;

        SftpItem item = this.jagmf(channel, path, itemRegex, out handle, operation);

        // A path that resolved to a single file cannot be raw-listed and fails here, before the
        // try, so no handle needs releasing.
        if ((handle == null)) {
          throw new Rebex.Net.SftpException("Server doesn't support retrieving GetRawList for single file, use GetInfo method instead.", Rebex.Net.SftpExceptionStatus.UnclassifiableError);
        }
        
        /* List all items in the currentDir directory */

        try {
          var lines = new System.Collections.ArrayList();

          bool proceed = true;

          // Captured once so that every line is formatted by cngos against the same reference
          // time.
          System.DateTime now = DateTime.Now;

          while (proceed) {
            SftpItem[] received = channel.gznnd(handle, operation);

            if ((received == null)) {
              break;
            }

            for (int index = 0; index < received.Length; index++) {
              item = received[index];

              if (item.Name == ".") {
                continue;
              }

              if (item.Name == "..") {
                continue;
              }

              item.qngdz(originalPath, this.wlcwk, this.exjhx);

              String line = item.cngos(now);

              bool skip;

              // The formatted line, not the bare name, is what the event handler and the log see.
              // The regex still tests item.Name.
              proceed = this.zbwtg(out skip, item, line, operation, itemRegex);

              if (!skip) {
                lines.Add(line);
              }

              if (proceed == false) {
                break;
              }
            }
          }

          // Skipped lines are left out, and an early stop returns the lines gathered so far.
          return ((String[]) (lines.ToArray(typeof (String))));
        }
        finally {

          // Unregisters a self-created operation and releases the directory handle whether the
          // loop ends normally or by an exception.
          if ((createdOperation)) {
            lock (this.sessionLock) {
              this.runningOperations.Remove(operation);
            }
          }

          /* release the handle */
          channel.tfdbl(handle, true, operation);
        }
      }
      catch (System.Net.Sockets.SocketException socketError) {
        throw this.ijwlk(socketError, operation);
      }
      catch (Rebex.Net.SshException sshError) {
        throw this.rsgvi(sshError, operation);
      }
      catch (System.Exception error) {
        this.hfxze(error);

        throw;
      }
    }

    /// <summary>
    /// Returns bare entry names. A path that resolves to a single file yields that file's name.
    /// </summary>
    internal string[] rqvkv(string path, Regex itemRegex, OperationState operation) {
      var originalPath = path;

      try {
        var createdOperation = false;
        draralor.oqkzr channel;

        lock (this.sessionLock) {
          this.uzjzu();

          channel = this.hmrxj;

          if ((operation == null)) {
            createdOperation = true;
            operation = new OperationState(null);
            this.runningOperations.Add(operation);
          }

          // A null path lists pzwuk. Any other path is normalized with szdrj under the lock.
          if ((path == null)) {
            path = this.pzwuk;
          }
          else {
            path = this.szdrj(path);
          }
        }

        draralor.rbkfw handle;

        SftpItem item = this.jagmf(channel, path, itemRegex, out handle, operation);

        bool skip;

        // Single-file case. The name is returned unless the event handler asks to skip it, in
        // which case the result is an empty array.
        if ((handle == null)) {
          if (item != null) {
            item.etirl(originalPath ?? ".", this.wlcwk);

            this.zbwtg(out skip, item, item.Name, operation, null);

            if (!skip) {
              return new string[] { item.Name };
            }
          }

          return new string[0];
        }
        
        /* List all items in the currentDir directory */

        try {
          var names = new System.Collections.ArrayList();

          bool proceed = true;


          while (proceed) {
            var received = channel.gznnd(handle, operation);

            if (received == null) {
              break;
            }

            for (int index = 0; index < received.Length; index++) {
              item = received[index];

              if (item.Name == ".") {
                continue;
              }

              if (item.Name == "..") {
                continue;
              }

              item.qngdz(originalPath, this.wlcwk, this.exjhx);
              
              // Entries skipped by the regex or by the handler are omitted. Stopping returns the
              // names gathered so far.
              proceed = this.zbwtg(out skip, item, item.Name, operation, itemRegex);

              if (!skip) {
                  names.Add(item.Name);
              }

              if (proceed == false) {
                break;
              }
            }
          }

          return ((String[]) (names.ToArray(typeof (String))));
        }
        finally {

          // Unregisters a self-created operation and releases the directory handle whether the
          // loop ends normally or by an exception.
          if ((createdOperation)) {
            lock (this.sessionLock) {
              this.runningOperations.Remove(operation);
            }
          }

          /* release the handle */
          channel.tfdbl(handle, true, operation);
        }
      }
      catch (System.Net.Sockets.SocketException socketError) {
        throw this.ijwlk(socketError, operation);
      }
      catch (Rebex.Net.SshException sshError) {
        throw this.rsgvi(sshError, operation);
      }
      catch (System.Exception error) {
        this.hfxze(error);

        throw;
      }
    }

    #endregion

    /// <summary>
    /// Deletes a file from the server.
    /// </summary>
    /// <param name="remotePath">File to be deleted.</param>
    /// <exception cref="ObjectDisposedException">
    /// This instance is disposed.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// This instance is not connected to the server.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="remotePath"/> is null.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Invalid file path.
    /// </exception>
    /// <exception cref="SocketException">
    /// Socket error has occurred.
    /// </exception>
    /// <exception cref="SshException">
    /// Generic SSH protocol error has occurred.
    /// </exception>
    /// <exception cref="SftpException">
    /// Command rejected by the server.
    /// </exception>
    [Rebex.Utils.AsyncMethod()]
    public void DeleteFile(String remotePath /* remotePath */) {

      // The path is checked with zxvug before kdyom builds the progress object passed on.
      this.zxvug(remotePath);

      this.audcr(null, remotePath, this.kdyom(remotePath));
    }


    /// <summary>
    /// Method <b>DeleteFile</b> implementation.
    /// </summary>
    /// <param name="operation">Operation context in which the method is called.</param>
    /// <param name="remotePath">File to be deleted.</param>
    /// <param name="progress">Instance containing information about the deletion progress.</param>
    internal void audcr(OperationState operation, String remotePath, draralor.iifoc progress) {
      // Unlike the listing and download methods, no operation is created when none is given.
      // Exceptions are mapped with a null operation in that case.
      bool succeeded = false;
      
      try {
        draralor.oqkzr channel;

        lock (this.sessionLock) {
          this.uzjzu();

          channel = this.hmrxj;

          remotePath = this.szdrj(remotePath);

          progress.ltboq = remotePath;
        }

        if (progress.rwnvj) {
          // With no operation, the transfer id reported in progress is null.
          progress.fbjto = ((operation != null) ? operation.TransferId : null);

          this.nleym((Rebex.IO.DeleteProgressState.FileDeleting), progress, operation);
        }

        channel.mzzvk(remotePath, operation);

        succeeded = true;
      }
      catch (System.Net.Sockets.SocketException socketError) {
        throw this.ijwlk(socketError, operation);
      }
      catch (Rebex.Net.SshException sshError) {
        throw this.rsgvi(sshError, operation);
      }
      catch (System.Exception error) {
        this.hfxze(error);

        throw;
      }
      finally {

        // On success with progress.rwnvj set, both file counters are raised, then FileDeleted and
        // DeleteCompleted follow in that order.
        if (succeeded) {

          if (progress.rwnvj) {
            progress.nlufs = (progress.nlufs + 1);
            progress.lkgar = (progress.lkgar + 1);

            this.nleym((Rebex.IO.DeleteProgressState.FileDeleted), progress, operation);
            this.nleym((Rebex.IO.DeleteProgressState.DeleteCompleted), progress, operation);
          }
        }
      }
    }

    #endregion
  }
}
