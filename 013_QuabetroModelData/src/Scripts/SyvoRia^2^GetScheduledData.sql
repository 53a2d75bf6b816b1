-- The showings that overlap [start, end], read by ScheduleController.MakeIntervals by column
-- position: 1 the tag (ContentId), 2 the start, 3 the end.
CREATE PROCEDURE GetScheduledData (IN `start` DATETIME, IN `end` DATETIME)
  SELECT ScheduleId, ContentId, StartOn, EndAt FROM Schedule
  WHERE StartOn <= `end` AND EndAt >= `start`
  ORDER BY StartOn;
