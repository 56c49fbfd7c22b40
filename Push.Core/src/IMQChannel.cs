/*
 * Message-queue channel contract modelled on AMQP. It declares exchanges and queues, binds them,
 * publishes text messages and registers an IMQConsumer on one or more queues. The channel is
 * IDisposable, so whoever obtains it from IMQFactory.CreateChannel is responsible for releasing
 * it.
 */
using System;

namespace Push.Core
{
    public interface IMQChannel : IDisposable
    {
        /// <summary>
        /// type: https://www.rabbitmq.com/tutorials/amqp-concepts.html
        /// </summary>
        void ExchangeDeclare(string exchange, string type);

        void QueueDeclare(string queue);

        void QueueDeclare(string queue, bool autoDelete);

        void QueueDeclare(string queue, string deadExchange, string deadRoutingKey, TimeSpan msgTtl);

        void QueueBind(string queue, string exchange, string routingKey);

        void Publish(string exchange, string routingKey, string message);
        void Publish(string exchange, string routingKey, string message, TimeSpan ttl);

        void Consume(IMQConsumer consumer, params string[] queues);
    }
}
