using System.Collections.Generic;

namespace Sollanix.BIM.Decoration.Modeling.ExternalEvent
{
    public enum RequestId
    {
        None,
        /// <summary>
        ///     创建墙体
        /// </summary>
        WallCreate,

        /// <summary>
        ///     统计工程量
        /// </summary>
        CountQuantity,
        /// <summary>
        ///     为房间添加名称和编号
        /// </summary>
        AddRoomNameAndNum,

        /// <summary>
        /// 插入共享参数
        /// </summary>
        InsertSharedPara,

        /// <summary>
        /// 垂直路径绘制完成
        /// </summary>
        VerticalDrawEnd,

        /// <summary>
        /// 水平路径绘制完成
        /// </summary>
        HorizontalDrawEnd,

        /// <summary>
        /// 按房间生成装修层
        /// </summary>
        BasedRoomDecoration,
    }
    public class Request
    {
        /// <summary>
        /// Request ids and their data sit in two parallel queues; Make and Take always enqueue and
        /// dequeue both together to keep them paired.
        /// </summary>
        private Queue<int> requestQueue = new Queue<int>();

        /// <summary>
        ///     操作的数据统一使用这个 外部事件接受MODELTOOLS数据来绘制
        /// </summary>
        private object operatedData;

        private Queue<object> operatedDataQueue = new Queue<object>();
        public object OperatedData => operatedData;

        /// <summary>
        ///     判断请求队列中是否含有未完成的请求
        /// </summary>
        /// <returns></returns>
        public bool HasUnSolvedRequest()
        {
            return requestQueue.Count > 0;
        }

        /// <summary>
        ///     进入请求队列 并传递必要的数据
        /// </summary>
        /// <param name="request"></param>
        /// <param name="dataObj">传递的数据</param>
        public void Make(RequestId request, object dataObj = null)
        {
            requestQueue.Enqueue((int)request);
            operatedDataQueue.Enqueue(dataObj);
        }
        /// <summary>
        ///     出请求队列 并传递出必要的数据
        /// </summary>
        public RequestId Take()
        {
            // Take on an empty queue throws InvalidOperationException; callers should check
            // HasUnSolvedRequest first. The dequeued data stays in OperatedData until the next
            // Take.
            operatedData = operatedDataQueue.Dequeue();
            return (RequestId)requestQueue.Dequeue();
        }
    }
}
