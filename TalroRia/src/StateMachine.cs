/*
 * Runs a Transaction as a queue-driven sequence of steps. Each step is a non-public instance
 * method declared on Transaction and looked up by name, and steps schedule their successors by
 * adding Data entries to a blocking queue. Go seeds the queue, then on the calling thread takes
 * one entry at a time, records its name in Transaction.State.CurrentStep and invokes the matching
 * method with the entry's arguments, until a step named "End" has run. Dispose cancels any pending
 * wait and releases the queue, which ends Go.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace TalroRia
{
    public class StateMachine : IDisposable
    {
        #region Private Instance Properties

        private Transaction Transaction { get; set; }

        private BlockingCollection<Data> Queue { get; set; }

        private Dictionary<string, MethodInfo> Steps { get; set; }

        private CancellationTokenSource Cts { get; set; }

        public StateMachine(Transaction transaction)
        {
            Transaction = transaction;
            Queue = new BlockingCollection<Data>();
            Cts = new CancellationTokenSource();
            // Only non-public instance methods declared on Transaction itself are steps.
            // Dictionary.Add throws on a repeated name, so two overloads with the same name make
            // this constructor throw.
            var methodInfos = typeof(Transaction).GetMethods(
                BindingFlags.NonPublic |
                BindingFlags.Instance |
                BindingFlags.DeclaredOnly);
            Steps = new Dictionary<string, MethodInfo>(methodInfos.Length);
            foreach (var mi in methodInfos)
            {
                Steps.Add(mi.Name, mi);
            }
        }

        #endregion

        #region Public Classes

        public class Data
        {
            public string NextStep;
            public object[] NextStepData;
        }

        #endregion

        #region Public Instance Methods

        public void Dispose()
        {
            var cts = Cts;
            if (Cts != null)
            {
                try
                {
                    cts.Cancel();
                }
                catch { }
                try
                {
                    cts.Dispose();
                }
                catch { }
                Cts = null;
            }
            if (null != Queue)
            {
                try
                {
                    Queue.Dispose();
                }
                catch { }
                Queue = null;
            }
        }

        public void Add(string nextStep)
        {
            Add(new Data { NextStep = nextStep, NextStepData = null });
        }

        public void Add(Data nextStepData)
        {
            if (Queue != null)
            {
                Queue.Add(nextStepData);
            }
        }

        public void Go(string nextStep)
        {
            Add(nextStep);
            var ct = Cts.Token;
            do
            {
                Data data;
                try
                {
                    var q = Queue;
                    if (null == q)
                    {
                        break;
                    }
                    // Take blocks until an entry arrives or Dispose cancels the token. A cancelled
                    // wait, or a queue already released, ends the loop instead of throwing out of
                    // Go.
                    data = q.Take(ct);
                }
                catch (ArgumentNullException)
                {
                    break;
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                Transaction.State.CurrentStep = data.NextStep;
                // NextStepData must match the method's parameters, with null for a step that takes
                // none. An unknown name throws KeyNotFoundException.
                Steps[Transaction.State.CurrentStep].Invoke(Transaction, data.NextStepData);
            } while (!Transaction.State.CurrentStep.Equals("End"));
        }

        #endregion
    }
}
